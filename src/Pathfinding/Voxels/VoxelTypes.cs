/*
 * Holds voxel results: a contour with its vertex arrays, region and area, and a mesh of Int3
 * vertices and triangle indices.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Cyrivan.UISystemNs;
using RensaTia;
using Pathfinding;
namespace Pathfinding.Voxels
{
	public struct VoxelContour
	{
		public int nverts;

		public int[] verts;

		public int[] rverts;

		public int reg;

		public int area;
	}
	public struct VoxelMesh
	{
		public Int3[] verts;

		public int[] tris;
	}
}

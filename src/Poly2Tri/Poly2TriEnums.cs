/*
 * Triangulation enums: point orientation, the sweep algorithm (the only choice), and the
 * unconstrained, constrained or polygon input mode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Cyrivan.UISystemNs;
using RensaTia;
namespace Poly2Tri
{
	public enum Orientation
	{
		CW,
		CCW = 1,
		Collinear = 2,
	}
	public enum TriangulationAlgorithm
	{
		DTSweep,
	}
	public enum TriangulationMode
	{
		Unconstrained,
		Constrained = 1,
		Polygon = 2,
	}
}

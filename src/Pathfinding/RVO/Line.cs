/*
 * A 2D line held as a point and a direction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using RensaTia;
namespace Pathfinding.RVO
{
	public struct Line
	{
		public Vector2 point;

		public Vector2 dir;
	}
}

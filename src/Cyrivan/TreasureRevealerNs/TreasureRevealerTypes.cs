/*
 * Kinds of light point, with Max as their count, and a named target with its distance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
namespace Cyrivan.TreasureRevealerNs
{
	public enum LightPointType
	{
		Treasure = 0,
		PortalEnter = 1,
		Max = 2,
	}
	public struct TargetItemInfo
	{
		public float Distance;

		public string Name;
	}
}

/*
 * Kinds of player operation, from combat and gathering to farming and mini-games; Max equals the
 * number of kinds before it, 20.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
namespace Cyrivan.PlayerOperateNs
{
	public enum OperateType
	{
		Attack = 0,
		VoxelDrill = 1,
		Gather = 2,
		FastRun = 3,
		Roll = 4,
		ChopTree = 5,
		KickTree = 6,
		Quarrying = 7,
		Farm_Assart = 8,
		Farm_Water = 9,
		Farm_Harvest = 10,
		Compound = 11,
		Fight = 12,
		Dance = 13,
		Fishing = 14,
		Dart = 15,
		PK = 16,
		CaiQuan = 17,
		CatchCow = 18,
		BalloonGame = 19,
		Max = 20,
	}
}

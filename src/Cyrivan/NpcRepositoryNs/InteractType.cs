/*
 * Bit flags, each a distinct power of two, so a villager's Interact column (cast by NpcData.Parse)
 * can hold any mix of them. Test a flag with a bitwise and; Empty (0) allows none.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Cyrivan.Missions;
using Cyrivan.OverrideDunGenPackage;
using Cyrivan.UISystemNs;
using RensaTia;
namespace Cyrivan.NpcRepositoryNs
{
	[Flags]
	public enum InteractType
	{
		Empty = 0x0,
		Talk = 0x1,
		GiveGift = 0x2,
		PK = 0x4,
		Engagement = 0x8,
		Mora = 0x10,
		Marry = 0x20,
		Gobang = 0x40,
		SynthesisUpgrade = 0x80,
		Research = 0x100,
		EngagementStart = 0x200,
		EngagementEnd = 0x400,
		Play = 0x800,
		PlayStart = 0x1000,
		PlayEnd = 0x2000,
		Confession = 0x4000,
		Marriage = 0x8000,
		CaiQuan = 0x10000,
		SnowBallFight = 0x20000,
		BreakUp = 0x40000,
		Fetch = 0x80000,
		ResetAbility = 0x100000,
	}
}

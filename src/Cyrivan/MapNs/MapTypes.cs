/*
 * Declares what every map item must supply to be drawn (its scenario, position, icon, radius,
 * hover text and display text) and the icon set it picks from. MapMgr keeps such items, and
 * MarkIcon is one of them, with radius 0 and empty texts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Cyrivan.UISystemNs;
using RensaTia;
namespace Cyrivan.MapNs
{
	public interface IMap
	{
		string GetScenarioName();

		Vector3 GetPos();

		MapIcon GetIcon();

		float GetRadius();

		string GetHoverInfo();

		string GetDisplayInfo();

		float GetDisplayInfoEnableFactor();
	}
	public enum MapIcon
	{
		TrunkTalk = 0,
		TrunkGetable = 1,
		TrunkAccomplish = 2,
		BranchTalk = 3,
		BranchGetable = 4,
		BranchAccomplish = 5,
		/// <summary>
		/// The first icon past the mission ones (trunk and branch), the same value as MISSIONGUIDE.
		/// </summary>
		BRANHPOINT = 6,
		/// <summary>
		/// Shares the value 6 with BRANHPOINT, so turning 6 back into a name may give either one.
		/// </summary>
		MISSIONGUIDE = 6,
		MONSTER = 7,
		NPC = 8,
		PARTNER = 9,
		FOLLOW = 10,
		MARKGUIDE = 11,
		MARKICON = 12,
		PLAYER = 13,
		MISSIONAREA = 14,
		WEAPON = 15,
		CLOTH = 16,
		FOOD = 17,
		COMPANY = 18,
		TAVERN = 19,
		BUSSTATION = 20,
		TRANSFERPOINT = 21,
		FARM = 22,
		FURNITURE = 23,
		GUILD = 24,
		WORKERSTORE = 25,
		BridgeStep1 = 26,
		BridgeStep2 = 27,
		Bridge = 28,
		TextOnly = 29,
		Play = 30,
		Date = 31,
		dataico_crab = 32,
		dataico_danace = 33,
		dataico_darts = 34,
		dataico_eat = 35,
		dataico_painting = 36,
		dataico_shell = 37,
		dataico_shopping = 38,
		dataico_swing = 39,
		dataico_tree = 40,
		DateArea = 41,
		dataico_seesaw = 42,
		Pharmacy = 43,
		FlowerStore = 44,
		SecretShop = 45,
		CakeStore = 46,
		Elevator = 47,
		Elevator_Bad = 48,
		MapOcclusion1 = 49,
		MapOcclusion2 = 50,
		MapOcclusion3 = 51,
		MapOcclusion4 = 52,
		MapOcclusion5 = 53,
		dataico_star = 54,
		/// <summary>
		/// One above the highest icon, dataico_star at 54.
		/// </summary>
		MAX = 55,
	}
}

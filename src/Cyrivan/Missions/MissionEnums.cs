/*
 * Enumerations the mission code shares, several of them stored or passed as ints, so their numbers
 * matter: MissionHistoryRecord writes MissionEndResult to the save as an int, and
 * MissionProcessManager passes MissionTargetType.GetItem as an int target type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Cyrivan.ModuleNs;
using Cyrivan.NpcRepositoryNs;
using Cyrivan.UISystemNs;
using RensaTia;
namespace Cyrivan.Missions
{
	public enum FlagType
	{
		ScenItem = 0,
		Npc = 1,
	}
	public enum GiftResultType
	{
		Dawn,
	}
	public enum GuideTipsCategory
	{
		BasicOperation = 0,
		Max = 1,
	}
	public enum GuideTipsType
	{
		Normal = 0,
		Move = 1,
		Jump = 2,
		Rush = 3,
		OpenMap = 4,
		OpenBag = 5,
		OpenTask = 6,
		StartScan = 7,
		PutBlueprint = 8,
		OperateWorkbench = 9,
		DelayRemove = 10,
		PickItem = 11,
		AttackRoll = 12,
		CutBackItem = 13,
		LongPressCutDig = 14,
		DungeonTravel = 15,
		Max = 16,
	}
	public enum InteractType
	{
		Enter = 0,
		Exit = 1,
	}
	/// <summary>
	/// Saved as its int value, with AnyResult at -1 and the others counting up from 0, so
	/// reordering the members changes how saved records read back.
	/// </summary>
	public enum MissionEndResult
	{
		AnyResult = -1,
		Failed,
		Accomplished,
		GiveUp,
	}
	/// <summary>
	/// CommercialOrder is implicitly 0 and TownOrder 1, and MissionBaseInfo.ParseProperties treats
	/// exactly these two as orders; Normal (-1) is the default group.
	/// </summary>
	public enum MissionGroupType
	{
		Normal = -1,
		CommercialOrder,
		TownOrder = 1,
		Max = 999,
	}
	public enum MissionIconType
	{
		MainReceive = 0,
		SideReceive = 1,
		MainRunning = 2,
		SideRunning = 3,
		MainSubmit = 4,
		SideSubmit = 5,
		Max = 6,
	}
	public enum MissionState
	{
		None = 0,
		Active = 1,
		Running = 2,
		Accomplished = 3,
		Failed = 4,
		Closed = 5,
		GiveUp = 6,
		Max = 999,
	}
	public enum MissionTargetState
	{
		Failed = -1,
		Running = 0,
		/// <summary>
		/// Listening shares Running's value 0, so the two compare equal and cannot be told apart.
		/// </summary>
		Listening = Running,
		Accomplished = 1,
		Max = 2,
	}
	public enum MissionTargetType
	{
		Normal = 0,
		GetItem = 1,
		FindNPC = 2,
		KillMonster = 3,
		ChangeScene = 4,
		Counter = 5,
		Max = 6,
	}
	public enum MissionTimeLimitMode
	{
		None = 0,
		YearMonthDay = 1,
		LeftDayHourMinute = 2,
		BeforeThisWeekMonthDay = 3,
		BeforeWakeUpYearMonthDay = 4,
		AfterDayBeforeWakeUp = 5,
		AfterDayBeforeSleep = 6,
		SameAsDeleverLimit = 7,
	}
	public enum NpcAreaTriggerType
	{
		EnterStartMove = 0,
		ExitStopMove = 1,
		ExitStopPlayer = 2,
	}
	public enum OrderMissionState
	{
		InDeliver = 0,
		DeliverOver = 1,
		Running = 2,
		Submit = 3,
	}
	public enum TempRuleType
	{
		GiftResult,
	}
}

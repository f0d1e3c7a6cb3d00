/*
 * Shared enums, an interface and a struct for scene items, creations, screen fades and hover info;
 * they hold no logic, and other code stores or compares their numeric values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Cyrivan.ModuleNs;
using Cyrivan.OptionNs;
using Cyrivan.OverrideDunGenPackage;
using Cyrivan.UISystemNs;
namespace RensaTia
{
	public enum BookItemType
	{
		GuideBook = 0,
	}
	public enum CPartOperation
	{
		None = 0,
		Set = 1,
		Replace_GetBack = 2,
		GetBack = 3,
		Show = 4,
	}
	public enum CPartState
	{
		Empty = 0,
		Broken = 1,
		Set = 2,
		Preview = 3,
	}
	public interface CarrierInterface
	{
		Transform CarryPoint();
	}
	public enum CreationFinishType
	{
		Pickup = 0,
		Publish = 1,
	}
	public struct CreationStateDesc
	{
		public int name;
		public string path;
		public List<int> partNameList;
		public List<string> materialList;
		public List<bool> stateList;
	}
	public enum FadeEvent
	{
		None = -1,
		FadeInBegin = 0,
		FadeInEnd = 1,
		FadeOutBegin = 2,
		FadeOutEnd = 3,
	}
	/// <summary>
	/// Kinds of entry in a scene item's icon stack; AddOrRemoveIconStack takes this value as its
	/// int hoverInfoType.
	/// </summary>
	public enum HoverInfoType
	{
		Text = 0,
		Mission = 1,
	}
	/// <summary>
	/// Items are named by type plus id, and saved SceneItemData records keep m_type, so existing
	/// numbers must stay unchanged.
	/// </summary>
	public enum SceneItemType
	{
		Normal = 0,
		Gate = 1,
		Rubbish = 2,
		SynthesisMachine = 3,
		TreeItem = 4,
		MailBox = 5,
		BookItem = 6,
		MissionBoard = 7,
		_Deleted = 8,
		Store = 9,
		BrokenStuff = 10,
		Creation = 11,
		CreationBoard = 12,
		TransferTarget = 13,
		RepairedBridge = 14,
		BridgeHead = 15,
		BridgeBody = 16,
		BusStopMark = 17,
		/// <summary>
		/// BusStop and TransferTarget are the only kinds for which CanTransfer returns true.
		/// </summary>
		BusStop = 18,
		SimpleInteract = 19,
		VoxelDungeonReset = 20,
		StreetlampMark = 21,
		Streetlamp = 22,
		TimeLimitEntrance = 23,
		/// <summary>
		/// Max is one past the last kind, not a kind itself.
		/// </summary>
		Max = 24,
	}
}

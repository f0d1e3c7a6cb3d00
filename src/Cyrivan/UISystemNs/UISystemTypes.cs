/*
 * Declares shared UI types with no behaviour of their own: enums for anchors, icon layers, prize
 * rejection and text kinds, interfaces for screens and 3D icons, and a serializable
 * room-name-and-sprite pair.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Cyrivan.OptionNs;
using Cyrivan.OverrideDunGenPackage;
using RensaTia;
namespace Cyrivan.UISystemNs
{
	/// <summary>
	/// Numbered by column, then row: 1 to 3 are the left side from top to bottom, 4 to 6 the
	/// middle, 7 to 9 the right, and None is 0.
	/// </summary>
	public enum Anchor
	{
		None = 0,
		LeftTop = 1,
		LeftCenter = 2,
		LeftBottom = 3,
		MiddleTop = 4,
		MiddleCenter = 5,
		MiddleBottom = 6,
		RightTop = 7,
		RightCenter = 8,
		RightBottom = 9,
	}
	public enum DialogChoiceIconType
	{
		DateActionValue = 0,
	}
	/// <summary>
	/// Members take implicit values 0, 1 and 2 in order, so inserting one shifts the values of
	/// those after it.
	/// </summary>
	[Serializable]
	public enum HomeMenu
	{
		SynthesisUpGrade,
		HomeUpGrade,
		CreationFactoryUpGrade,
	}
	public interface IColorConfig
	{
		void SetColor(Color color);

		void SetName(string name);

		Color GetColor();

		string GetName();

		GameObject GetModel();

		Vector3 GetPreviewScale();
	}
	public interface ICommonUI
	{
		bool focusUiTotalEnable { get; }

		bool focusUiBubbleEnable { get; }

		bool focusUiHitNumEnable { get; }

		bool miniMapEnable { get; }

		bool tipsEnable { get; }

		bool missionSpecialitemEnable { get; }

		bool playerGuideEnable { get; }

		bool engagementUIEnable { get; }

		bool dungeonUIEnable { get; }

		bool vpBarEnable { get; }
	}
	public interface ICustom3DUIIcon
	{
		List<Sprite> GetIcons();

		Transform GetTrans();

		Vector3 GetPos();
	}
	public interface IMainMenuUI
	{
		bool CanEsc { get; }

		bool CanChangePage { get; }

		void EscProcess();

		void ChangePageProcess(Action ChangePage);
	}
	public interface IMapDetail
	{
		bool Enable { get; }

		string GetDetail();
	}
	public enum IconLayer
	{
		Normal = 0,
		Mission = 1,
		MapBase = 2,
		MapOcclusion = 3,
	}
	public enum PrizeInvalidType
	{
		Dislike = 0,
		LessThanMin = 1,
	}
	[Serializable]
	public struct RoomSpritePair
	{
		public string roomName;
		public Sprite roomSprite;
	}
	/// <summary>
	/// Values are distinct bits (1, 2, 4), so they can be OR-ed into a mask; Text with Letter gives
	/// 5, and no member is 0.
	/// </summary>
	public enum TextConfig
	{
		Text = 1,
		Note = 2,
		Letter = 4,
	}
}

/*
 * Declares types for the fishing mini-game: tutorial steps, with Max last at 4, and a fish's three
 * movement states. It also defines the aim contract (radius, position and in-target feedback) and
 * the contract for the fishing character's show, fail, angle, pull and enter/exit actions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Cyrivan.UISystemNs;
namespace Cyrivan.NminiGamesNs.Fishing
{
	public enum EtutorialType
	{
		leftClik = 0,
		keepMove = 1,
		attentionRight = 2,
		leftDrag = 3,
		Max = 4,
	}
	public enum FishMoveState
	{
		Wait = 0,
		Move = 1,
		Dash = 2,
	}
	internal interface IFishingAim
	{
		float MaxRadius
		{
			get;
			set;
		}

		float Radius
		{
			get;
			set;
		}

		Vector3 Pos
		{
			get;
			set;
		}

		GameObject Obj { get; }

		void SetScale(float value);

		void SetTargetChange(bool isIn);
	}
	public interface IFishingMan
	{
		Vector3 Pos { get; }

		void ShowFish(Fish_t fish);

		void FishingFailed(bool lost);

		void SetAngle(float angle);

		void DoFishPull();

		void EndFishPull();

		void EnterFishing();

		void ExitFishing();
	}
}

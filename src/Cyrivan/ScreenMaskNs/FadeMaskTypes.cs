/*
 * Fade stages in order, with Max as their count, and a handler that takes tips, a curve index and
 * each mask alpha.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
namespace Cyrivan.ScreenMaskNs
{
	public enum FadeState
	{
		WaitFadeIn = 0,
		FadeIn = 1,
		FadeKeep = 2,
		WaitFadeOut = 3,
		FadeOut = 4,
		Max = 5,
	}
	public interface IFadeMaskHandler
	{
		void SetInfo(string tips, int curveIndex);

		void UpdateMaskAlpha(float alpha);
	}
}

/*
 * Lists eight QTE keys: W, S, A, D, then four arrows, valued 0–7.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
namespace Cyrivan.MiniGameNs
{
	public enum QTECode
	{
		W = 0,
		S = 1,
		A = 2,
		D = 3,
		Up = 4,
		Down = 5,
		Left = 6,
		Right = 7,
	}
}

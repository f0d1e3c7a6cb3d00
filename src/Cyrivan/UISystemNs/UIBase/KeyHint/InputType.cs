/*
 * Input devices a key hint can be shown for: PS4, Xbox and PC.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
namespace Cyrivan.UISystemNs.UIBase.KeyHint
{
	public enum InputType
	{
		PS4 = 0,
		XBOX = 1,
		PC = 2,
	}
}

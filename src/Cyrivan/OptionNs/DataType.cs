/*
 * Tags the value kind of an option: number, flag, text or 2D vector.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
namespace Cyrivan.OptionNs
{
	public enum DataType
	{
		None = 0,
		Int = 1,
		Float = 2,
		Bool = 3,
		String = 4,
		IntVec2 = 5,
		Vec2 = 6,
	}
}

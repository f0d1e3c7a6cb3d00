/*
 * Categories of text filtering; Max equals their count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
namespace Cyrivan.TextFilterNs
{
	public enum Filter
	{
		Player = 0,
		Actor = 1,
		Home = 2,
		Max = 3,
	}
}

/*
 * Ways a path can be followed, each with a fixed number.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
namespace Cyrivan.ScenarioInfo
{
	public enum PathType
	{
		Once = 0,
		Pingpong = 1,
		Loop = 2,
		Reverse = 3,
	}
}

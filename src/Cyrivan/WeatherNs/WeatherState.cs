/*
 * Six weather states, each pinned to a fixed integer from 0 to 5.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
namespace Cyrivan.WeatherNs
{
	public enum WeatherState
	{
		Sunny = 0,
		Cloudy = 1,
		RainDay = 2,
		Overcast = 3,
		SnowDay = 4,
		HeavySnowDay = 5,
	}
}

/*
 * Serializable settings for one thunder: light curve, sound and delay.
 */
using System;
using UnityEngine;

namespace TorroLin

{
	[Serializable]
	public class ThunderPrototype
	{
		public AnimationCurve LightIntensityChange;
		public AudioClip Sound;
		public float Delay = 0.7f;
	}
}

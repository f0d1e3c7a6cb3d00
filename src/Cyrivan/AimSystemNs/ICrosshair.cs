/*
 * Crosshair whose visibility, colour and scale can be read and set.
 */
using UnityEngine;

namespace Cyrivan.AimSystemNs
{
	public interface ICrosshair
	{
		bool Active { get; set; }
		Color Color { get; set; }
		Vector3 Scale { get; set; }
	}
	
}

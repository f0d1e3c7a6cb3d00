using InControl;
using UnityEngine;

namespace BasicExample
{
	// This example shows a simple way to get up and running with InControl.
	// Simply attach this script to a game object and have fun!
	public class BasicExample : MonoBehaviour
	{
		void Update()
		{
			var inputDevice = InputManager.ActiveDevice;

			// Turns at up to 500 degrees per second at full stick, scaled by deltaTime so the rate
			// ignores frame rate.
			transform.Rotate( Vector3.down, 500.0f * Time.deltaTime * inputDevice.LeftStickX, Space.World );
			transform.Rotate( Vector3.right, 500.0f * Time.deltaTime * inputDevice.LeftStickY, Space.World );

			var color1 = inputDevice.Action1.IsPressed ? Color.red : Color.white;
			var color2 = inputDevice.Action2.IsPressed ? Color.green : Color.white;
			// Even blend: one button pressed gives pale red or green, both give a mix.
			GetComponent<Renderer>().material.color = Color.Lerp( color1, color2, 0.5f );
		}
	}
}

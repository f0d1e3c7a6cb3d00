/*
 * When a collider tagged compareTag enters, sends a MainCamera wiggle request with one resource
 * path, addressed as Wiggle, to the current controller.
 */
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
	public class WiggleCameraBox : MonoBehaviour
	{
		public string compareTag = "Player";

		private void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.CompareTag(compareTag))
			{
				CameraManager.Instance.SendArgumentsToCurrentController("Wiggle", new CameraWiggleArg
				{
					HyperWigglePathsArray = new string[1] { "Wiggle/Wiggle1" },
					Type = WiggleType.MainCamera
				});
			}
		}
	}
}

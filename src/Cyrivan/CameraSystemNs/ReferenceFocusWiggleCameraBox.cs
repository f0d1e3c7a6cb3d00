/*
 * When a collider tagged compareTag enters, sends a ReferenceFocus wiggle request with one
 * resource path, addressed as Wiggle, to the current controller; exit does nothing.
 */
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
	public class ReferenceFocusWiggleCameraBox : MonoBehaviour
	{
		public string compareTag = "Player";

		private void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.CompareTag(compareTag))
			{
				CameraManager.Instance.SendArgumentsToCurrentController("Wiggle", new CameraWiggleArg
				{
					HyperWigglePathsArray = new string[1] { "Wiggle/Wiggle2" },
					Type = WiggleType.ReferenceFocus
				});
			}
		}
	}
}

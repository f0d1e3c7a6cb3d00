/*
 * While a collider tagged compareTag is inside, asks the StartFocus component to focus at the
 * point transform's position and rotation, and on exit asks it to stop. Both requests pass true
 * and this box.
 */
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
	public class StartFocusCameraBox : MonoBehaviour
	{
		public string compareTag = "Player";

		public Transform point;

		private void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.CompareTag(compareTag))
			{
				CameraManager.Instance.SendArgumentsToComponent("StartFocus", new CameraStartFocusArg().StartFocusConf(true, point.position, point.rotation, this));
			}
		}

		private void OnTriggerExit(Collider other)
		{
			if (other.gameObject.CompareTag(compareTag))
			{
				CameraManager.Instance.SendArgumentsToComponent("StartFocus", new CameraStartFocusArg().StopFocusConf(true, this));
			}
		}
	}
}

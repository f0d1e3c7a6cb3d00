/*
 * Trigger volume that pushes the AcrossShoulderCamera controller onto the camera manager's stack
 * when a collider tagged compareTag enters, and pops it on exit, with isLerp passed to both calls.
 * Both calls focus on the object tagged Player, found by a tag search each time.
 */
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
	public class AcrossShoulderCameraBox : MonoBehaviour
	{
		public string compareTag = "Player";

		public bool isLerp;

		private void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.CompareTag(compareTag))
			{
				CameraManager.Instance.PushStackActiveController("AcrossShoulderCamera", isLerp, new CameraFocusArg
				{
					FocusTransform = GameObject.FindGameObjectWithTag("Player").transform
				}, new BaseMouseInputCameraArg
				{
					InputSource = MouseInputSource.Instance
				});
			}
		}

		private void OnTriggerExit(Collider other)
		{
			if (other.gameObject.CompareTag(compareTag))
			{
				CameraManager.Instance.PopStackActiveController(isLerp, new CameraFocusArg
				{
					FocusTransform = GameObject.FindGameObjectWithTag("Player").transform
				});
			}
		}
	}
}

/*
 * Trigger volume that pushes the BattleLockedCamera controller when a collider tagged compareTag
 * enters. It hands that controller a mediator whose enemy list holds focusTransform, plus a focus
 * on the Player-tagged object, and on exit pops passing the controller name as the argument.
 */
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
	public class BattleLockedCameraBox : MonoBehaviour
	{
		public string compareTag = "Player";

		public Transform focusTransform;

		private AroundEnemyMediator mMediator;

		private void Awake()
		{
			// Built once, so every push from this box shares the same enemy list.
			mMediator = new AroundEnemyMediator();
			mMediator.EnemiesList.Add(focusTransform);
		}

		private void OnTriggerEnter(Collider other)
		{
			if (other.gameObject.CompareTag(compareTag))
			{
				CameraManager.Instance.PushStackActiveController("BattleLockedCamera", new BattleLockedCameraArg
				{
					AroundEnemyMediator = mMediator
				}, new CameraFocusArg
				{
					FocusTransform = GameObject.FindGameObjectWithTag("Player").transform
				});
			}
		}

		private void OnTriggerExit(Collider other)
		{
			if (other.gameObject.CompareTag(compareTag))
			{
				CameraManager.Instance.PopStackActiveController(new object[1] { "BattleLockedCamera" });
			}
		}
	}
}

/*
 * Relays Unity trigger events to a set of ClashDetector components. On Awake it uses the
 * serialized detectors list, or this object's own ClashDetector when that list is empty, and
 * subscribes to each detector's onHitTrigger; hits are then forwarded to the IClashObserver set
 * through SetObserver. Entering the trigger registers a ClashTarget with every detector whose
 * faction FactionMgr allows to attack the target's faction, and leaving removes it from all
 * detectors.
 */
using UnityEngine;

namespace Cyrivan.ClashDetectNs
{
	public class ActorClashDetector : MonoBehaviour
	{
		[SerializeField]
		private Collider detectCollider;

		public System.Collections.Generic.List<ClashDetector> detectors = new System.Collections.Generic.List<ClashDetector>();

		private IClashObserver observer;

		public void Awake ()
		{
			if (detectors == null || detectors.Count == 0) {
				ClashDetector detector = GetComponent<ClashDetector> ();
				if (detector != null) {
					SetDetector (detector);
				}
			} else {
				SetDetector (detectors);
			}
		}

		private void SetDetector (ClashDetector clashDetector)
		{
			var list = new System.Collections.Generic.List<ClashDetector> ();
			list.Add (clashDetector);
			SetDetector (list);
		}

		/// <summary>
		/// Unsubscribes from the current list before replacing it so that no detector ends up with
		/// the handler twice; null entries in the old list are skipped.
		/// </summary>
		public void SetDetector (System.Collections.Generic.List<ClashDetector> clashDetectors)
		{
			detectors.ForEach (delegate ( ClashDetector detector ) {
				if (detector != null) {
					detector.onHitTrigger -= onHit;
				}
			});

			// Stores the caller's list itself, so later changes the caller makes to it are seen
			// here.
			detectors = clashDetectors;

			detectors.ForEach (delegate ( ClashDetector detector ) {
				detector.onHitTrigger += onHit;
			});
		}

		private void onHit (ClashTarget t, HitResult r)
		{
			if (observer != null) {
				observer.OnClashDetected (t, r);
			}
		}

		private void OnTriggerEnter (Collider other)
		{
			// Searches children as well, including inactive ones.
			var target = other.GetComponentInChildren<ClashTarget> (true);
			if (null == target) {
				return;
			}

			for (int i = 0; i < detectors.Count; i++) {
				if (Singleton<Cyrivan.FactionNs.FactionMgr>.Instance.Attack (detectors [i].Faction, target.Faction)) {
					detectors [i].AddTarget (target);
				}
			}
		}

		private void OnTriggerExit (Collider other)
		{
			var trigger = other.GetComponentInChildren<ClashTarget> (true);
			if (null == trigger) {
				return;
			}
			for (int i = 0; i < detectors.Count; i++) {
				detectors [i].RemoveTarget (trigger);
			}
		}

		public void SetActive (bool value)
		{
			detectCollider.enabled = value;
			if (detectors != null) {
				for (int i = 0; i < detectors.Count; i++) {
					detectors [i].SetActive (value);
				}
			}
		}

		public void SetObserver (IClashObserver o)
		{
			observer = o;
		}
	}
}

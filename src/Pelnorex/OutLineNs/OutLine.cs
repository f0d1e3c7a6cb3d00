/*
 * Registers its game object with the outline controller while enabled, keeping the layer to
 * restore after outline rendering.
 */
using UnityEngine;

namespace Pelnorex.OutLineNs
{
	public class OutLine : MonoBehaviour
	{
		public int defaultLayer;
		public bool isCull;

		public OutLine ()
		{
		}

		public int GetLayer {
			get {
				return defaultLayer;
			}
		}

		void OnEnable ()
		{
			OutLineEffectCtr.AddOutLine (gameObject, isCull);
		}

		void OnDisable()
		{
			OutLineEffectCtr.Remove (gameObject);
		}
	}
}

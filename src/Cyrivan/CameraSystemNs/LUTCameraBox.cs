/*
 * Trigger volume that blends the LUT component's red, green and blue curves toward this box's
 * curves while a collider tagged compareTag is inside, and back to the curves captured on entry
 * once it leaves. Each trigger event stops any running blend before starting its own.
 */
using System.Collections;
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
	public class LUTCameraBox : MonoBehaviour
	{
		public string compareTag = "Player";

		private CameraFX_LUT mLUT;

		public AnimationCurve rChannel;

		public AnimationCurve gChannel;

		public AnimationCurve bChannel;

		private AnimationCurve mCacheRChannel;

		private AnimationCurve mCacheGChannel;

		private AnimationCurve mCacheBChannel;

		private void OnTriggerEnter(Collider other)
		{
			if (!other.gameObject.CompareTag(compareTag))
			{
				return;
			}
			// The curves in place at entry are cached for the exit blend, so entering again
			// mid-blend caches partly blended curves.
			mLUT = CameraManager.Instance.GetComponentHandler("LUT") as CameraFX_LUT;
			mCacheRChannel = mLUT.RChannel;
			mCacheGChannel = mLUT.GChannel;
			mCacheBChannel = mLUT.BChannel;
			StopAllCoroutines();
			StartCoroutine(_ShowLerp());
		}

		private void OnTriggerExit(Collider other)
		{
			if (other.gameObject.CompareTag(compareTag))
			{
				StopAllCoroutines();
				StartCoroutine(_HideLerp());
			}
		}

		private IEnumerator _ShowLerp()
		{
			// i grows by half the smoothed frame time, so the blend lasts about two seconds; each
			// frame starts from the curve already moved, so the change eases toward the target.
			for (float i = 0f; i < 1f; i += Time.smoothDeltaTime * 0.5f)
			{
				mLUT.RChannel = CameraUtility.CurveInterp(mLUT.RChannel, rChannel, i);
				mLUT.GChannel = CameraUtility.CurveInterp(mLUT.GChannel, gChannel, i);
				mLUT.BChannel = CameraUtility.CurveInterp(mLUT.BChannel, bChannel, i);
				yield return null;
			}
		}

		private IEnumerator _HideLerp()
		{
			for (float i = 0f; i < 1f; i += Time.smoothDeltaTime * 0.5f)
			{
				mLUT.RChannel = CameraUtility.CurveInterp(mLUT.RChannel, mCacheRChannel, i);
				mLUT.GChannel = CameraUtility.CurveInterp(mLUT.GChannel, mCacheGChannel, i);
				mLUT.BChannel = CameraUtility.CurveInterp(mLUT.BChannel, mCacheBChannel, i);
				yield return null;
			}
		}
	}
}

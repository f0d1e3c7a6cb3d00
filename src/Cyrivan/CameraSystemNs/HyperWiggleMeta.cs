/*
 * Plays one HyperWiggle clip parsed from a TextAsset in Resources, adding each reported relative
 * position and rotation step to running totals until its finish callback fires. The owner calls
 * Update to advance it and TransferToCameraAgent to add the totals, mapped onto given axes and
 * scaled, to a camera agent.
 */
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
	public class HyperWiggleMeta
	{
		private bool mIsFinished;

		private float mCoefficient;

		private Vector3 mCumuWigglePosition;

		private Vector3 mCumuWiggleEuler;

		private Fenbemex.HyperWigglePackage.HyperWiggle mHyperWiggle;

		public bool IsFinished => mIsFinished;

		public float Coefficient => mCoefficient;

		public HyperWiggleMeta(string path, float coefficient)
		{
			mCoefficient = coefficient;
			mHyperWiggle = new Fenbemex.HyperWigglePackage.HyperWiggle();
			Start(path);
		}

		public void Start(string hyperWigglePath)
		{
			Fenbemex.HyperWigglePackage.IHyperWiggleData hyperWiggleData = Fenbemex.HyperWigglePackage.HyperWiggleUtil.GetHyperWiggleData(Resources.Load<TextAsset>(hyperWigglePath).text);
			mHyperWiggle.Start(delegate(Fenbemex.HyperWigglePackage.PRPair pr)
			{
				mCumuWigglePosition += pr.RelativePosition;
				mCumuWiggleEuler += pr.RelativeRotation;
			}, hyperWiggleData, delegate
			{
				mIsFinished = true;
			});
		}

		public void Update()
		{
			if (!mIsFinished)
			{
				mHyperWiggle.Update();
			}
		}

		public void TransferToCameraAgent(Vector3 up, Vector3 right, Vector3 forward, float coefficient, CameraAgent cameraAgent)
		{
			Vector3 vector = right * mCumuWigglePosition.x;
			Vector3 vector2 = up * mCumuWigglePosition.y;
			Vector3 vector3 = forward * mCumuWigglePosition.z;
			cameraAgent.Position += (vector + vector2 + vector3) * coefficient;
			// Rotation totals are scaled by 100 as well as coefficient: a total of (0.01,0,0) at
			// coefficient 1 adds one degree about x. Totals are never reset, so each call adds the
			// full accumulated offset.
			cameraAgent.EulerAngles += mCumuWiggleEuler * coefficient * 100f;
		}
	}
}

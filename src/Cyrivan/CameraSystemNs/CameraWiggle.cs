/*
 * Camera adjustment that plays queued HyperWiggle clips and adds their offsets to the camera agent
 * after the camera update. OnReceiveArguments queues one clip per MainCamera request, FixedUpdate
 * advances every clip and drops finished ones, and OnPostCameraUpdate applies the summed offsets
 * at most once between fixed steps. The flag mIsUpdateWiggle links those two calls.
 */
using Fenbemex.ExMethod.Collection;
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
	public class CameraWiggle : GenericBaseCameraComponent, ICameraAlternativeUpdate
	{
		/// <summary>
		/// Set once offsets are applied and cleared in FixedUpdate, so further post-camera updates
		/// in the same fixed step skip the wiggle.
		/// </summary>
		private bool mIsUpdateWiggle;

		protected System.Collections.Generic.List<HyperWiggleMeta> mHyperWiggleList;

		public override string Name => "Wiggle";

		public override string Tag => "CameraAdjustment";

		protected override void Init()
		{
			base.Init();
			mHyperWiggleList = new System.Collections.Generic.List<HyperWiggleMeta>();
		}

		protected override void OnReceiveArguments(object[] args)
		{
			base.OnReceiveArguments(args);
			CameraWiggleArg cameraWiggleArg = CameraUtility.FilterArgument<CameraWiggleArg>(args);
			if (cameraWiggleArg != null && cameraWiggleArg.Type == WiggleType.MainCamera)
			{
				mHyperWiggleList.Add(new HyperWiggleMeta(cameraWiggleArg.HyperWigglePathsArray.RandomSelect(), cameraWiggleArg.Coefficient));
			}
		}

		protected override void OnPostCameraUpdate(CameraAgent cameraAgent)
		{
			if (!mIsUpdateWiggle)
			{
				UpdateWiggle(cameraAgent);
				mIsUpdateWiggle = true;
			}
		}

		/// <summary>
		/// Subclasses override this to choose other axes; the default uses the agent's own up,
		/// right and forward.
		/// </summary>
		protected virtual void UpdateWiggle(CameraAgent cameraAgent)
		{
			ExecuteWiggle(cameraAgent, cameraAgent.Up, cameraAgent.Right, cameraAgent.Forward);
		}

		protected virtual void ExecuteWiggle(CameraAgent agent, Vector3 upAxis, Vector3 rightAxis, Vector3 forwardAxis)
		{
			// Turns the given up axis onto world up, opposite gravity. With default gravity that is
			// (0,1,0), so the rotated axes form a level frame.
			Quaternion quaternion = Quaternion.FromToRotation(upAxis, -Physics.gravity.normalized);
			Vector3 position = quaternion * upAxis;
			Vector3 position2 = quaternion * rightAxis;
			Vector3 position3 = quaternion * forwardAxis;
			for (int num = mHyperWiggleList.Count - 1; num >= 0; num--)
			{
				HyperWiggleMeta hyperWiggleMeta = mHyperWiggleList[num];
				hyperWiggleMeta.TransferToCameraAgent(position, position2, position3, hyperWiggleMeta.Coefficient, agent);
			}
		}

		void ICameraAlternativeUpdate.Update()
		{
		}

		void ICameraAlternativeUpdate.LateUpdate()
		{
		}

		void ICameraAlternativeUpdate.FixedUpdate()
		{
			// Walks backwards so RemoveAt does not shift entries still to be visited.
			for (int num = mHyperWiggleList.Count - 1; num >= 0; num--)
			{
				HyperWiggleMeta hyperWiggleMeta = mHyperWiggleList[num];
				hyperWiggleMeta.Update();
				if (hyperWiggleMeta.IsFinished)
				{
					mHyperWiggleList.RemoveAt(num);
				}
			}
			mIsUpdateWiggle = false;
		}
	}
}

/*
 * Wiggle variant that, through the base call, still queues MainCamera requests and also queues
 * ReferenceFocus ones, laying offsets along the focus transform's axes instead of the camera's.
 */
using Fenbemex.ExMethod.Collection;

namespace Cyrivan.CameraSystemNs
{
	public class CameraReferenceFocusWiggle : CameraWiggle
	{
		public override string Name => "ReferenceFocusWiggle";

		protected override void OnReceiveArguments(object[] args)
		{
			base.OnReceiveArguments(args);
			CameraWiggleArg cameraWiggleArg = CameraUtility.FilterArgument<CameraWiggleArg>(args);
			if (cameraWiggleArg != null && cameraWiggleArg.Type == WiggleType.ReferenceFocus)
			{
				mHyperWiggleList.Add(new HyperWiggleMeta(cameraWiggleArg.HyperWigglePathsArray.RandomSelect(), cameraWiggleArg.Coefficient));
			}
		}

		protected override void UpdateWiggle(CameraAgent cameraAgent)
		{
			// Needs mFocusTransform, which is set only once a CameraFocusArg has been received.
			ExecuteWiggle(cameraAgent, mFocusTransform.up, mFocusTransform.right, mFocusTransform.forward);
		}
	}
}

/*
 * Base camera component that takes the focus transform from a CameraFocusArg among received
 * arguments; calls without one keep the previous focus.
 */
namespace Cyrivan.CameraSystemNs
{
	public abstract class GenericBaseCameraComponent : BaseCameraComponent
	{
		protected UnityEngine.Transform mFocusTransform;

		protected override void OnReceiveArguments(object[] args)
		{
			CameraFocusArg cameraFocusArg = CameraUtility.FilterArgument<CameraFocusArg>(args);
			if (cameraFocusArg != null)
			{
				mFocusTransform = cameraFocusArg.FocusTransform;
			}
		}
	}
}

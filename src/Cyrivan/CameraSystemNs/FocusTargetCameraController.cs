/*
 * Holds the camera at the position and rotation passed in a CameraOriginTransformArg on
 * activation, writing both to the agent every active frame.
 */
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
    public class FocusTargetCameraController : BaseCameraController
    {
        #region Unity Methods
        protected override void OnActiveEnter(object[] args)
        {
            base.OnActiveEnter(args);
            CameraOriginTransformArg arg = CameraUtility.FilterArgument<CameraOriginTransformArg>(args);

            // Activation must include a CameraOriginTransformArg, since the filtered result is
            // used without a null check.
            mPosition = arg.Position;
            mRotation = arg.Rotation;
        }

        protected override void OnCameraActiveUpdate(CameraAgent cameraAgent)
        {
            cameraAgent.Position = mPosition;
            cameraAgent.Rotation = mRotation;
        }
        #endregion

        #region Public Properties
        public override string Name
        {
            get
            {
                return "FocusTargetCamera";
            }
        }
        #endregion

        #region Private Fields
        private Vector3 mPosition;
        private Quaternion mRotation;
        #endregion
    }
}

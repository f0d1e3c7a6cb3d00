/*
 * Makes the managed camera copy another object's pose after each camera update, until a disable
 * argument arrives. OnReceiveArguments stores the target either as a Camera, when the target
 * carries one, or as a plain Transform. OnPostCameraUpdate then overwrites the agent's values from
 * whichever target is set. CameraConstraintArg is the fluent message that starts or stops the
 * constraint.
 */
using UnityEngine;


namespace Cyrivan.CameraSystemNs
{
    /// <summary>
    /// 设置后相机受限于目标相机，直到CameraConstraintArg.StopConstraint被调用
    /// </summary>
    public class CameraConstraint : BaseCameraComponent
    {
        /// <summary>
        /// Set when the target has a Camera; it drives the pose plus the field of view and both
        /// clip planes.
        /// </summary>
        private Camera mConstraintCamera;

        /// <summary>
        /// Set when the target has no Camera; it drives only position and rotation.
        /// </summary>
        private Transform mConstraintTransform;

        public override string Name
        {
            get { return "CameraConstraint"; }
        }

        public override string Tag
        {
            get { return "Function"; }
        }

        protected override void Init()
        {
            base.Init();
            EnableComponent();
        }

        protected override void OnReceiveArguments(object[] args)
        {
            var arg = CameraUtility.FilterArgument<CameraConstraintArg>(args);
            if (arg == null) return;
            if (arg.Enable)
            {
                // A Camera target sets only mConstraintCamera and a plain target sets only
                // mConstraintTransform. The other field keeps its earlier value, so two enable
                // calls can leave both set at once.
                var camera = arg.Target.GetComponent<Camera>();
                if (camera == null)
                    mConstraintTransform = arg.Target;
                else
                    mConstraintCamera = camera;
            }
            else
            {
                // Stopping clears both targets, whichever one was used.
                mConstraintTransform = null;
                mConstraintCamera = null;
            }
        }

        protected override void OnPostCameraUpdate(CameraAgent cameraAgent)
        {
            if (mConstraintCamera != null)
            {
                cameraAgent.Position = mConstraintCamera.transform.position;
                cameraAgent.Rotation = mConstraintCamera.transform.rotation;
                cameraAgent.FieldOfView = mConstraintCamera.fieldOfView;
                cameraAgent.NearClipPlane = mConstraintCamera.nearClipPlane;
                cameraAgent.FarClipPlane = mConstraintCamera.farClipPlane;
            }

            // This runs after the camera block, so if both targets are set the transform's
            // position and rotation win while the camera's lens values stay.
            if (mConstraintTransform != null)
            {
                cameraAgent.Position = mConstraintTransform.position;
                cameraAgent.Rotation = mConstraintTransform.rotation;
            }
        }
    }

    public class CameraConstraintArg
    {
        /// <summary>
        /// 是否约束相机
        /// </summary>
        public bool Enable { get; set; }

        public Transform Target { get; set; }

        public CameraConstraintArg StartConstraint(Transform target)
        {
            Enable = true;
            Target = target;
            return this;
        }

        public CameraConstraintArg StopConstraint()
        {
            // Target is left as is; OnReceiveArguments reads it only when Enable is true.
            Enable = false;
            return this;
        }
    }
}

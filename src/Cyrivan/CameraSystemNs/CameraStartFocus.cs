/*
 * Switches the camera manager into the FocusTargetCamera controller and back. A start request
 * pushes that controller with the given pose and blender, and remembers the sender and the
 * camera's reverse forward direction. A stop request from the same sender, or a forced one, pops
 * the controller, blending back along the remembered direction unless the request supplies one. A
 * one-shot handler on the manager's controller-changed event runs the request's finish callback.
 */
using UnityEngine;
using System;


namespace Cyrivan.CameraSystemNs
{
    public class CameraStartFocus : BaseCameraComponent
    {
        /// <summary>
        /// Sender of the active focus; a stop is ignored unless it comes from the same object or is
        /// forced.
        /// </summary>
        private object mSender;
        /// <summary>
        /// Reverse of the source camera's forward, taken when focus starts from another controller
        /// and used as the return direction on stop.
        /// </summary>
        private Vector3 mCacheDir;
        private Vector3 mRecordPosition;
        private Quaternion mRecordRotation;

        /// <summary>
        /// Finish callback of the latest request. It is cleared at the start of every call, so an
        /// older request's callback does not fire.
        /// </summary>
        private Action mOnCameraControllerChangedCB;

        public override string Name
        {
            get { return "StartFocus"; }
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
            var arg = CameraUtility.FilterArgument<CameraStartFocusArg>(args);
            var specifiedBlenderArg = CameraUtility.FilterArgument<CameraSpecifiedDirectionArg>(args);
            var customBlenderArg = CameraUtility.FilterArgument<CustomBlenderArg>(args);
            mOnCameraControllerChangedCB = null;

            if (arg.Enable)
            {
                mSender = arg.Sender;
                // A start issued while already focused keeps the direction cached by the first
                // start, since the current forward then belongs to the focus camera.
                if (CameraManager.Instance.CurrentCameraControllerName != "FocusTargetCamera")
                    mCacheDir = -CameraManager.Instance.SourceTransform.forward;

                mOnCameraControllerChangedCB = arg.OnFinishedCB;

                if (arg.DisableDOF)
                    CameraManager.Instance.DisableCameraComponent("DOF");

                // 在切换时强制推出，避免PopStack和PushStack交错问题
                if (CameraManager.Instance.CurrentCameraControllerName == "FocusTargetCamera")
                    CameraManager.Instance.PopStackActiveController(false);

                // The handler is added on every start and removes itself after its first call.
                CameraManager.Instance.OnCameraControllerChangedCB += OnCameraControllerChangedCBMethod;
                CameraManager.Instance.PushStackActiveController("FocusTargetCamera", arg.IsLerp, 
                    new CameraOriginTransformArg() { Position = arg.Position, Rotation = arg.Rotation }, customBlenderArg != null ? customBlenderArg : null);
            }
            else
            {
                if (!arg.ForceStopFocus && mSender != arg.Sender)
                    return;

                mOnCameraControllerChangedCB = arg.OnFinishedCB;
                // The pop happens only while the focus controller is current; otherwise the stop
                // just stores the callback.
                if (CameraManager.Instance.CurrentCameraControllerName == "FocusTargetCamera")
                {
                    // DOF is turned back on here, undoing a start that used SetDisableDOF.
                    if (!CameraManager.Instance.IsEnabledCameraComponent("DOF"))
                        CameraManager.Instance.EnableCameraComponent("DOF");
                    // With no CameraSpecifiedDirectionArg in args, the return blend uses
                    // mCacheDir.
                    CameraManager.Instance.PopStackActiveController(arg.IsLerp,specifiedBlenderArg==null? new CameraSpecifiedDirectionArg() { Direction = mCacheDir }: specifiedBlenderArg, customBlenderArg != null ? customBlenderArg : null);
                }
            }
        }

        /// <summary>
        /// 切换cameraController时会调用的Callback
        /// </summary>
        private void OnCameraControllerChangedCBMethod()
        {
            // Runs the stored callback once, then clears it and unsubscribes, so each subscription
            // fires for a single controller change.
            if (mOnCameraControllerChangedCB != null)
                mOnCameraControllerChangedCB();

            mOnCameraControllerChangedCB = null;

            CameraManager.Instance.OnCameraControllerChangedCB -= OnCameraControllerChangedCBMethod;
        }
    }


    public class CameraStartFocusArg
    {
        /// <summary>
        /// 决定聚焦或是取消聚焦
        /// </summary>
        public bool Enable { get; set; }

        /// <summary>
        /// 强制退出聚焦
        /// </summary>
        public bool ForceStopFocus { get; set; }

        /// <summary>
        /// 用于识别发送者，除强制退出，相同发送者才能调用聚焦
        /// </summary>
        public object Sender { get; set; }

        public Vector3 Position { get; set; }
        public Quaternion Rotation { get; set; }
        public bool IsLerp { get; set; }
        public bool DisableDOF { get; set; }

        public Action OnFinishedCB { get; set; }

        /// <summary>
        /// Sets Enable and the target pose. DisableDOF, ForceStopFocus and OnFinishedCB are set
        /// through the other fluent methods.
        /// </summary>
        public CameraStartFocusArg StartFocusConf(bool isLerp, Vector3 position, Quaternion rotation, object sender = null)
        {
            Enable = true;
            IsLerp = isLerp;
            Position = position;
            Rotation = rotation;
            Sender = sender;
            return this;
        }

        /// <summary>
        /// Position and Rotation are not read on the stop path.
        /// </summary>
        public CameraStartFocusArg StopFocusConf(bool isLerp, object sender = null)
        {
            Enable = false;
            IsLerp = isLerp;
            Sender = sender;
            return this;
        }

        /// <summary>
        /// 无论发送者是否相同强制关闭聚焦
        /// </summary>
        public CameraStartFocusArg SetForceStopFocus()
        {
            ForceStopFocus = true;
            return this;
        }

        public CameraStartFocusArg SetDisableDOF()
        {
            DisableDOF = true;
            return this;
        }

        public CameraStartFocusArg SetCallback(Action onFinished)
        {
            OnFinishedCB = onFinished;
            return this;
        }
    }
}

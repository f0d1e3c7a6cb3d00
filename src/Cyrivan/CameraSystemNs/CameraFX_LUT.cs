/*
 * Drives a colour lookup effect through three per-channel AnimationCurves held by an ILUTComponent
 * passed in as an argument. Each frame, OnPreCameraUpdate publishes the curves to the camera agent
 * as custom attributes, and OnPostCameraUpdate reads them back. Other components can therefore
 * change the curves during the update in between. The RChannel, GChannel and BChannel properties
 * expose the same curves directly.
 */
using UnityEngine;


namespace Cyrivan.CameraSystemNs
{
    /// <summary>
    /// 颜色映射
    /// </summary>
    public class CameraFX_LUT : GenericBaseCameraComponent
    {
        /// <summary>
        /// Template copied into all three channels whenever a new ILUTComponent arrives.
        /// </summary>
        public AnimationCurve defaultCurve;

        private ILUTComponent mLUTComponent;

        public override string Name
        {
            get { return "LUT"; }
        }

        public override string Tag
        {
            get { return "FX"; }
        }

        /// <summary>
        /// Reads and writes go straight to mLUTComponent, so this property and the other two need a
        /// component to have been received first.
        /// </summary>
        public AnimationCurve RChannel
        {
            get
            {
                return mLUTComponent.R_Channel;
            }
            set
            {
                mLUTComponent.R_Channel = value;
            }
        }

        public AnimationCurve GChannel
        {
            get
            {
                return mLUTComponent.G_Channel;
            }
            set
            {
                mLUTComponent.G_Channel = value;
            }
        }

        public AnimationCurve BChannel
        {
            get
            {
                return mLUTComponent.B_Channel;
            }
            set
            {
                mLUTComponent.B_Channel = value;
            }
        }

        protected override bool RecordArgument
        {
            get
            {
                return false;
            }
        }

        protected override void Init()
        {
            // Unlike the other components here, Init does not call EnableComponent.
            base.Init();
        }

        protected override void Dispose()
        {
            base.Dispose();
            mLUTComponent = null;
        }

        protected override object GetHandler()
        {
            return this;
        }

        protected override void OnReceiveArguments(object[] args)
        {
            base.OnReceiveArguments(args);

            var arg = CameraUtility.FilterArgument<ILUTComponent>(args);
            if (arg != null)
            {
                arg.Init(SourceCamera);
                mLUTComponent = arg;
                // Each channel gets its own curve built from defaultCurve's keys, so editing one
                // channel leaves the others and defaultCurve unchanged.
                arg.R_Channel = new AnimationCurve(defaultCurve.keys);
                arg.G_Channel = new AnimationCurve(defaultCurve.keys);
                arg.B_Channel = new AnimationCurve(defaultCurve.keys);
            }
            // This runs even when args held no component, re-enabling the one kept from an earlier
            // call.
            mLUTComponent.Enable = true;
        }

        protected override void OnComponentDisable()
        {
            base.OnComponentDisable();
            mLUTComponent.Enable = false;
        }

        protected override void OnPreCameraUpdate(CameraAgent cameraAgent)
        {
            if (mLUTComponent == null)
                return;

            // These attribute names are read back under the same names in OnPostCameraUpdate;
            // renaming one side alone breaks the round trip.
            CameraUtility.SetCustomAttribute(cameraAgent, "LUT_R_Channel", mLUTComponent.R_Channel);
            CameraUtility.SetCustomAttribute(cameraAgent, "LUT_G_Channel", mLUTComponent.G_Channel);
            CameraUtility.SetCustomAttribute(cameraAgent, "LUT_B_Channel", mLUTComponent.B_Channel);
        }

        protected override void OnPostCameraUpdate(CameraAgent cameraAgent)
        {
            if (mLUTComponent == null)
                return;

            // Whatever curve the agent holds after the update replaces the component's curve, so
            // changes made by other components this frame reach the effect.
            mLUTComponent.R_Channel = CameraUtility.GetCustomAttributeAnimationCurveValue(cameraAgent, "LUT_R_Channel");
            mLUTComponent.G_Channel = CameraUtility.GetCustomAttributeAnimationCurveValue(cameraAgent, "LUT_G_Channel");
            mLUTComponent.B_Channel = CameraUtility.GetCustomAttributeAnimationCurveValue(cameraAgent, "LUT_B_Channel");
        }
    }
}

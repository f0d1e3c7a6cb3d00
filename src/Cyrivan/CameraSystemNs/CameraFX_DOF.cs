/*
 * Holds a depth of field effect that arrives as an IDOFComponent argument, initialises it with the
 * source camera and keeps its Enable flag in step with this component. Each argument call also
 * pushes the current focus transform into the effect. CameraFocusCharacter reaches the effect
 * through DOFComponent to retarget the focus.
 */
namespace Cyrivan.CameraSystemNs
{
    /// <summary>
    /// 视野景深
    /// </summary>
    public class CameraFX_DOF : GenericBaseCameraComponent
    {
        private IDOFComponent mDOFComponent;


        public override string Name
        {
            get { return "DOF"; }
        }

        public override string Tag
        {
            get { return "FX"; }
        }

        public IDOFComponent DOFComponent
        {
            get { return mDOFComponent; }
        }

        protected override void Init()
        {
            base.Init();
            EnableComponent();
        }

        protected override void Dispose()
        {
            base.Dispose();
            mDOFComponent = null;
        }

        protected override object GetHandler()
        {
            // Returns itself, which lets CameraFocusCharacter cast the handler it gets for "DOF"
            // to this type.
            return this;
        }

        protected override void OnReceiveArguments(object[] args)
        {
            base.OnReceiveArguments(args);
            var arg = CameraUtility.FilterArgument<IDOFComponent>(args);
            // A new IDOFComponent replaces the held one. Without one in args, the earlier
            // component is reused.
            if (arg != null)
            {
                arg.Init(SourceCamera);
                mDOFComponent = arg;
            }

            // Every argument call refreshes the focus target and turns the effect on.
            mDOFComponent.FocusTransform = mFocusTransform;
            mDOFComponent.Enable = true;
        }

        /// <summary>
        /// Re-enabling the component re-enables the held effect, if there is one.
        /// </summary>
        protected override void OnComponentEnable()
        {
            base.OnComponentEnable();
            if (mDOFComponent != null)
                mDOFComponent.Enable = true;
        }

        protected override void OnComponentDisable()
        {
            base.OnComponentDisable();
            if (mDOFComponent != null)
                mDOFComponent.Enable = false;
        }

        protected override void OnPreCameraUpdate(CameraAgent cameraAgent)
        {
            if (mDOFComponent == null)
                return;
        }

        protected override void OnPostCameraUpdate(CameraAgent cameraAgent)
        {
            if (mDOFComponent == null)
                return;
        }
    }
}

/*
 * Defines the base camera controller that the camera system drives through ICameraController and
 * ICameraExtendable, together with the argument classes passed to it. Each interface method is
 * implemented explicitly and forwards to a protected virtual, so subclasses override the virtuals
 * while callers go through the interfaces. Activation arguments arrive as an object array that is
 * searched by type with CameraUtility.FilterArgument; the focus transform and mouse input source
 * reach a controller this way. The mouse-input subclass adds a redirection enumerator that is
 * advanced from its update, and pitch helpers that measure and clamp a direction's angle above the
 * horizontal plane set by gravity.
 */
using System.Collections;
using Fenbemex.Core;
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
    public abstract class BaseCameraController : MonoBehaviour, ICameraController, ICameraExtendable
    {
        /// <summary>
        /// Set from a CameraFocusArg on activation. A missing arg keeps the previous value, and a
        /// null value produces the warning in OnCameraActiveUpdate.
        /// </summary>
        protected Transform mFocusTargetTransform;

        protected Fenbemex.ArgumentSandbox<object> mArgumentSandbox;

        public abstract string Name { get; }

        /// <summary>
        /// Subclasses return false to skip both the Record in Init and the Recovery in Dispose.
        /// </summary>
        protected virtual bool RecordArgument { get { return true; } }

        /// <summary>
        /// Creates a new sandbox on every call, so a second Init replaces the one that Dispose
        /// later recovers from.
        /// </summary>
        protected virtual void Init()
        {
            mArgumentSandbox = new Fenbemex.ArgumentSandbox<object>();

            if (RecordArgument)
            {
                mArgumentSandbox.Record(this);
            }
        }

        protected virtual void Dispose()
        {

            if (RecordArgument)
            {
                mArgumentSandbox.Recovery(this);
            }
        }

        /// <summary>
        /// Only logs and returns normally, so an override that calls this first keeps running with
        /// a null focus.
        /// </summary>
        protected virtual void OnCameraActiveUpdate(CameraAgent agent)
        {
            if (mFocusTargetTransform == null)
            {
                UnityEngine.Debug.LogWarning("Camera focus is null! " + GetType().Name);
            }
        }

        protected virtual void OnActiveEnter(object[] args)
        {
            var focusArg = CameraUtility.FilterArgument<CameraFocusArg>(args);

            if (focusArg != null)
            {
                mFocusTargetTransform = focusArg.FocusTransform;
            }
        }

        protected virtual void OnActiveExit()
        {

        }

        protected virtual object GetHandler()
        {
            return null;
        }

        protected virtual void OnDrawGizmos()
        {

        }

        protected virtual void OnPause(bool isPause)
        {

        }

        protected virtual void OnPushToStack(object[] args)
        {

        }

        protected virtual void OnPopFromStack(object[] args)
        {

        }

        protected virtual void OnReceiveArguments(object[] args)
        {

        }

        /// <summary>
        /// Editor context-menu action that records the current state again; it needs the sandbox
        /// that Init creates.
        /// </summary>
        [ContextMenu("Apply Modify")]
        protected void ApplyModify()
        {
            mArgumentSandbox.Record(this);
        }

        #region [EXTEND FUNCTION]

        /// <summary>
        /// Each explicit interface member forwards to the matching protected virtual, which keeps
        /// these entry points off the public surface.
        /// </summary>
        object ICameraExtendable.GetHandler()
        {
            return GetHandler();
        }

        void ICameraExtendable.Init()
        {
            Init();
        }

        void ICameraExtendable.OnDrawGizmos()
        {
            OnDrawGizmos();
        }

        void ICameraExtendable.OnReceiveArguments(object[] args)
        {
            OnReceiveArguments(args);
        }

        void ICameraExtendable.Dispose()
        {
            Dispose();
        }


        void ICameraController.OnActiveEnter(object[] args)
        {
            OnActiveEnter(args);
        }

        void ICameraController.OnActiveExit()
        {
            OnActiveExit();
        }

        void ICameraController.OnActiveUpdate(CameraAgent agent)
        {
            OnCameraActiveUpdate(agent);
        }

        void ICameraExtendable.OnPause(bool isPause)
        {
            OnPause(isPause);
        }

        void ICameraController.OnPopFromStack(object[] args)
        {
            OnPopFromStack(args);
        }

        void ICameraController.OnPushToStack(object[] args)
        {
            OnPushToStack(args);
        }
        #endregion
    }

    public class BaseMouseInputCameraArg
    {
        public IMouseInputSource InputSource { get; set; }
    }

    public abstract class BaseMouseInputCameraController : BaseCameraController
    {
        /// <summary>
        /// Stored by CameraRedirectionUpdate before the enumerator advances, because each
        /// redirection step reads and moves this agent.
        /// </summary>
        protected CameraAgent mCameraRedirectionAgent;
        protected IEnumerator mCameraRedirectionEnumerator;

        protected IMouseInputSource mInputSource;

        protected abstract IEnumerator ExecuteMouseInputCameraRedirection();

        protected override void OnActiveEnter(object[] args)
        {
            base.OnActiveEnter(args);

            var arg = CameraUtility.FilterArgument<BaseMouseInputCameraArg>(args);

            if (arg != null)
            {
                mInputSource = arg.InputSource;
            }
        }

        /// <summary>
        /// Any MouseInputCameraRedirectionArg creates a fresh enumerator, replacing one still in
        /// progress. Its body does not run until the first MoveNext.
        /// </summary>
        protected override void OnReceiveArguments(object[] args)
        {
            var arg = CameraUtility.FilterArgument<MouseInputCameraRedirectionArg>(args);

            if (arg != null)
            {
                mCameraRedirectionEnumerator = ExecuteMouseInputCameraRedirection();
            }
        }

        /// <summary>
        /// Meant to be called once per active update. It stores the agent, advances the redirection
        /// one step, and drops the enumerator once MoveNext returns false.
        /// </summary>
        protected void CameraRedirectionUpdate(CameraAgent cameraAgent)
        {
            mCameraRedirectionAgent = cameraAgent;

            if (mCameraRedirectionEnumerator != null)
            {
                if (!mCameraRedirectionEnumerator.MoveNext())
                {
                    mCameraRedirectionEnumerator = null;
                }
            }
        }

        /// <summary>
        /// True when the direction's own pitch plus relativePitchAngle reaches or passes either
        /// bound, and equality counts as limited. Example: a direction 45 degrees above horizontal,
        /// with relative 0 and bounds -30..30, gives 45 &gt;= 30, so it is limited.
        /// </summary>
        protected bool IsPitchLimited(Vector3 referenceForward, float relativePitchAngle, float minAngle, float maxAngle)
        {
            bool result = false;

            //初始纵倾角只与视点自身相关
            var pitchAngle = GetPitchAngle(referenceForward, relativePitchAngle);

            //最终纵倾角
            var finalAngle = pitchAngle + relativePitchAngle;

            if (finalAngle <= minAngle || finalAngle >= maxAngle)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Keeps only the reference's horizontal heading. Its pitch plus relativePitchAngle is
        /// clamped to the bounds, and the flattened forward is rotated by that angle about the
        /// horizontal right axis.
        /// </summary>
        protected Vector3 PitchLimit(Vector3 referenceForward, float relativePitchAngle, float minAngle, float maxAngle)
        {
            var up = -Physics.gravity.normalized;

            var forward = Vector3.ProjectOnPlane(referenceForward, up).normalized;

            var right = Vector3.Cross(forward, up).normalized;

            //初始纵倾角只与视点自身相关
            var pitchAngle = GetPitchAngle(referenceForward, relativePitchAngle);

            //最终纵倾角
            var finalAngle = pitchAngle + relativePitchAngle;

            finalAngle = Mathf.Clamp(finalAngle, minAngle, maxAngle);

            var r1 = Quaternion.AngleAxis(finalAngle, right);

            return (r1 * forward).normalized;
        }



        /// <summary>
        /// Measures the angle between the flattened forward and the reference, both in the vertical
        /// plane through forward. The angle is positive when the reference's world y is higher.
        /// Example with gravity straight down: reference (0, 0.707, 0.707) gives forward (0, 0, 1)
        /// and an angle of 45; since 0 &lt; 0.707, the result is +45.
        /// </summary>
        private float GetPitchAngle(Vector3 referenceForward,float relativePitch)
        {
            var up = -Physics.gravity.normalized;

            var forward = Vector3.ProjectOnPlane(referenceForward, up).normalized;

            var right = Vector3.Cross(forward, up).normalized;

            //比较与世界向前分量的大小,相机重定向完成瞬间用
            var referenceForward1 = Vector3.ProjectOnPlane(forward, right);

            var referenceForward2 = Vector3.ProjectOnPlane(referenceForward, right);


            if (referenceForward1.y < referenceForward2.y)
            {
                var angle = Vector3.Angle(referenceForward1, referenceForward2);
                return angle;
            }
            else
            {
                var angle = -Vector3.Angle(referenceForward1, referenceForward2);
                return angle;
            }
        }
    }

    /// <summary>
    /// Carries no data; its presence among the arguments alone starts a redirection.
    /// </summary>
    public class MouseInputCameraRedirectionArg
    {
        
    }

    public class CameraFocusArg
    {
        public Transform FocusTransform { get; set; }
    }

    public class CameraOriginTransformArg
    {
        public Vector3 Position { get; set; }

        public Quaternion Rotation { get; set; }
    }

    public  class CameraSpecifiedDirectionArg
    {
         public Vector3 Direction { get; set; }
    }
}

/*
 * A base for camera components that route every interface call to protected virtuals subclasses
 * override. It tracks whether the component is enabled and guards against repeated enable or
 * disable calls. It records the component's own fields at Init and restores them at Dispose.
 */
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
    /// <summary>
    /// A piece that works around a camera controller (effects, focus, shake, wall protection). The
    /// manager or a decorator calls it; it is on while enabled, and records its serialized state
    /// at Init so Dispose can restore it, as the controllers do.
    /// </summary>
    public abstract class BaseCameraComponent : MonoBehaviour, ICameraComponent
    {
        protected bool mIsEnable;

        /// <summary>
        /// Made in Init; Dispose uses it, so Init must come first.
        /// </summary>
        protected Fenbemex.ArgumentSandbox<object> mArgumentSandbox;

        public abstract string Name { get; }

        public abstract string Tag { get; }

        public bool IsEnable
        {
            get { return mIsEnable; }
        }

        /// <summary>
        /// Override to false to skip both recording at Init and restoring at Dispose.
        /// </summary>
        protected virtual bool RecordArgument
        {
            get { return true; }
        }

        protected Camera SourceCamera
        {
            get { return CameraManager.Instance.SourceCamera; }
        }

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
        /// The hook runs only on a real change. An override that skips base.OnComponentEnable
        /// leaves mIsEnable false, so every later call runs it again.
        /// </summary>
        public void EnableComponent()
        {
            if (!mIsEnable)
            {
                OnComponentEnable();
            }
        }

        public void DisableComponent()
        {
            if (mIsEnable)
            {
                OnComponentDisable();
            }
        }

        /// <summary>
        /// null by default; a subclass returns whatever object it exposes to callers of
        /// ICameraExtendable.GetHandler.
        /// </summary>
        protected virtual object GetHandler()
        {
            return null;
        }

        protected virtual void OnReceiveArguments(object[] args)
        {
        }

        protected virtual void OnComponentEnable()
        {
            mIsEnable = true;
        }

        protected virtual void OnComponentDisable()
        {
            mIsEnable = false;
        }

        protected virtual void OnPreCameraUpdate(CameraAgent cameraAgent)
        {
        }

        protected virtual void OnPostCameraUpdate(CameraAgent cameraAgent)
        {
        }

        protected virtual void OnPause(bool isPause)
        {
        }

        /// <summary>
        /// Unity also calls a MonoBehaviour's OnDrawGizmos by name in the editor, besides the
        /// interface call below.
        /// </summary>
        protected virtual void OnDrawGizmos()
        {
        }

        /// <summary>
        /// Explicit interface members, so outside code reaches these only through the interfaces
        /// while subclasses override the protected versions.
        /// </summary>
        void ICameraExtendable.Init()
        {
            Init();
        }

        void ICameraExtendable.Dispose()
        {
            Dispose();
        }

        object ICameraExtendable.GetHandler()
        {
            return GetHandler();
        }

        void ICameraExtendable.OnReceiveArguments(object[] args)
        {
            OnReceiveArguments(args);
        }

        void ICameraExtendable.OnPause(bool isPause)
        {
            OnPause(isPause);
        }

        void ICameraExtendable.OnDrawGizmos()
        {
            OnDrawGizmos();
        }

        void ICameraComponent.OnComponentEnable()
        {
            OnComponentEnable();
        }

        void ICameraComponent.OnComponentDisable()
        {
            OnComponentDisable();
        }

        void ICameraComponent.OnPreCameraUpdate(CameraAgent cameraAgent)
        {
            OnPreCameraUpdate(cameraAgent);
        }

        void ICameraComponent.OnPostCameraUpdate(CameraAgent cameraAgent)
        {
            OnPostCameraUpdate(cameraAgent);
        }
    }
}

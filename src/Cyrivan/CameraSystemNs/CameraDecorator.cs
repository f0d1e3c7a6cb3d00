/*
 * Wraps one BaseCameraController with a list of BaseCameraComponent add-ons, forwarding lifecycle
 * calls to the inner controller and then to the components. Init copies the serialized
 * componentList into the interface-typed mComponentList. Components added later through
 * AddCameraComponent therefore reach only the alternative Update, LateUpdate and FixedUpdate
 * loops, which read componentList directly. In an active frame, each component's pre-update hook
 * runs, then the wrapped controller, then each post-update hook, so components can act on the
 * agent before and after the controller places it. Name and GetHandler come from the inner
 * controller.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
    // 可扩展摄像机的装饰器
    public class CameraDecorator : BaseCameraController, ICameraAlternativeUpdate
    {
        /// <summary>
        /// Serialized list read by Init and by the ICameraAlternativeUpdate loops.
        /// </summary>
        public List<BaseCameraComponent> componentList;
        public BaseCameraController cameraController;
        /// <summary>
        /// Same object as cameraController, held through the interface so its lifecycle methods are
        /// called via ICameraController.
        /// </summary>
        private ICameraController mCameraController;
        private List<ICameraComponent> mComponentList;

        public override string Name
        {
            get
            {
                return cameraController.Name;
            }
        }

        /// <summary>
        /// Returns this for chaining; a component must be added before Init to take part in
        /// lifecycle calls.
        /// </summary>
        protected CameraDecorator AddCameraComponent(BaseCameraComponent component)
        {
            componentList.Add(component);
            return this;
        }

        /// <summary>
        /// The wrapped controller is initialized before any component.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            mComponentList = new List<ICameraComponent>();
            mCameraController = cameraController;
            mCameraController.Init();

            for (int i = 0; i < componentList.Count; i++)
            {
                mComponentList.Add(componentList[i]);
            }

            for (int i = 0; i < mComponentList.Count; i++)
            {
                mComponentList[i].Init();
            }
        }

        /// <summary>
        /// Disposes the controller first, then disables and disposes each component in list order.
        /// </summary>
        protected override void Dispose()
        {
            base.Dispose();
            mCameraController.Dispose();
            for (int i = 0; i < mComponentList.Count; i++)
            {
                mComponentList[i].OnComponentDisable();
                mComponentList[i].Dispose();
            }
        }

        protected override object GetHandler()
        {
            return mCameraController.GetHandler();
        }

        /// <summary>
        /// Besides forwarding to the controller, entry enables each component and passes it the
        /// activation arguments.
        /// </summary>
        protected override void OnActiveEnter(object[] args)
        {
            mCameraController.OnActiveEnter(args);
            for (int i = 0; i < mComponentList.Count; i++)
            {
                mComponentList[i].OnComponentEnable();
                mComponentList[i].OnReceiveArguments(args);
            }
        }

        protected override void OnCameraActiveUpdate(CameraAgent cameraAgent)
        {
            // ---前置逻辑
            for (int i = 0; i < mComponentList.Count; i++)
            {
                mComponentList[i].OnPreCameraUpdate(cameraAgent);
            }

            //---基础逻辑
            mCameraController.OnActiveUpdate(cameraAgent);

            // ---后置逻辑
            for (int i = 0; i < mComponentList.Count; i++)
            {
                mComponentList[i].OnPostCameraUpdate(cameraAgent);
            }
        }

        /// <summary>
        /// Only the controller hears about exit; components are disabled only in Dispose.
        /// </summary>
        protected override void OnActiveExit()
        {
            mCameraController.OnActiveExit();
        }

        protected override void OnReceiveArguments(object[] args)
        {
            mCameraController.OnReceiveArguments(args);
            for (int i = 0; i < mComponentList.Count; i++)
            {
                mComponentList[i].OnReceiveArguments(args);
            }
        }

        protected override void OnPause(bool isPause)
        {
            mCameraController.OnPause(isPause);
            for (int i = 0; i < mComponentList.Count; i++)
            {
                mComponentList[i].OnPause(isPause);
            }
        }

        /// <summary>
        /// Stack push and pop go only to the controller, not to the components.
        /// </summary>
        protected override void OnPushToStack(object[] args)
        {
            mCameraController.OnPushToStack(args);
        }

        protected override void OnPopFromStack(object[] args)
        {
            mCameraController.OnPopFromStack(args);
        }

        /// <summary>
        /// Returns until Init has set both fields, then draws the controller's gizmos and those of
        /// each non-null component.
        /// </summary>
        protected override void OnDrawGizmos()
        {
            if (mCameraController == null)
            {
                return;
            }

            if (mComponentList == null)
            {
                return;
            }

            if (mCameraController != null)
            {
                mCameraController.OnDrawGizmos();
            }

            for (int i = 0; i < mComponentList.Count; i++)
            {
                if (mComponentList[i] == null)
                {
                    continue;
                }

                mComponentList[i].OnDrawGizmos();
            }
        }

        /// <summary>
        /// Calls components that implement ICameraAlternativeUpdate in componentList order, then
        /// the controller if it implements it; LateUpdate and FixedUpdate below use the same order.
        /// </summary>
        void ICameraAlternativeUpdate.Update()
        {
            for (int i = 0; i < componentList.Count; i++)
            {
                BaseCameraComponent component = componentList[i];
                ICameraAlternativeUpdate alternative = component as ICameraAlternativeUpdate;

                if (alternative != null)
                {
                    alternative.Update();
                }
            }

            var initAlternative = cameraController as ICameraAlternativeUpdate;
            if (initAlternative != null)
            {
                initAlternative.Update();
            }
        }

        void ICameraAlternativeUpdate.LateUpdate()
        {
            for (int i = 0; i < componentList.Count; i++)
            {
                BaseCameraComponent component = componentList[i];
                ICameraAlternativeUpdate alternative = component as ICameraAlternativeUpdate;

                if (alternative != null)
                {
                    alternative.LateUpdate();
                }
            }

            var initAlternative = cameraController as ICameraAlternativeUpdate;
            if (initAlternative != null)
            {
                initAlternative.LateUpdate();
            }
        }

        void ICameraAlternativeUpdate.FixedUpdate()
        {
            for (int i = 0; i < componentList.Count; i++)
            {
                BaseCameraComponent component = componentList[i];
                ICameraAlternativeUpdate alternative = component as ICameraAlternativeUpdate;

                if (alternative != null)
                {
                    alternative.FixedUpdate();
                }
            }

            var initAlternative = cameraController as ICameraAlternativeUpdate;
            if (initAlternative != null)
            {
                initAlternative.FixedUpdate();
            }
        }
    }
}

using Cyrivan.CameraSystemNs;
using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// A thing the player works by the interact button (a seesaw): its PlayerTarget offers the
    /// button and triggers it; while in use the camera can look at it from its camera point.
    /// </summary>
    public abstract class InteractionBase : MonoBehaviour
    {
        [SerializeField]
        private Transform cameraPoint;

        private PlayerTarget target;

        protected virtual void Start()
        {
            target = GetComponent<PlayerTarget>();
            if (target == null)
            {
                target = gameObject.AddComponent<PlayerTarget>();
            }
            target.eventor += arg => OnTriggered();
        }

        protected abstract void OnTriggered();

        protected void SetTargetEnable(bool enable)
        {
            target.SetTargetEnable(enable);
        }

        /// <summary>
        /// The camera moves to the camera point (this object without one) and looks as it looks.
        /// </summary>
        protected void EnterCameraFocus()
        {
            Transform point = cameraPoint != null ? cameraPoint : transform;
            CameraManager.Instance.SendArgumentsToComponent("StartFocus", new CameraStartFocusArg().StartFocusConf(true, point.position, point.rotation, this));
        }

        protected void ExitCameraFocus()
        {
            CameraManager.Instance.SendArgumentsToComponent("StartFocus", new CameraStartFocusArg().StopFocusConf(true, this));
        }
    }
}

/*
 * On each execution of the required Executor, focuses the camera on dummyPoint's position and
 * rotation. It then uses the task runner to schedule a stop-focus message after duration. The
 * handler is subscribed in OnEnable and removed in OnDestroy.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.GearSystem;

namespace Cyrivan.DungeonModuleNs
{
    [RequireComponent(typeof(Executor))]
    public class RD_ToggleCameraCloseUp : MonoBehaviour
    {
        [Header("相机位置")]
        public Transform dummyPoint;
        [Header("相机特写距离")]
        public float distance = 10;
        [Header("相机特写持续时间")]
        public float duration = 3;

        void OnEnable()
        {
            Executor executor = GetComponent<Executor>();
            executor.OnExecute += OnOpenCBMethod;
        }

        void OnDestroy()
        {
            Executor executor = GetComponent<Executor>();
            executor.OnExecute -= OnOpenCBMethod;
        }

        void OnOpenCBMethod()
        {
            CameraSystemNs.CameraManager.Instance.SendArgumentsToComponent(
                "StartFocus", new CameraSystemNs.CameraStartFocusArg().
                StartFocusConf(
                false, dummyPoint.position, dummyPoint.rotation, this));

            // Both messages go to the "StartFocus" component and pass this. The stop message
            // differs only in using StopFocusConf.
            Singleton<TaskRunner>.Instance.RunTask(() =>
                {
                    CameraSystemNs.CameraManager.Instance.SendArgumentsToComponent(
                    "StartFocus", new CameraSystemNs.CameraStartFocusArg().
                    StopFocusConf(
                    false, this));

                }, duration);
        }
    }
}

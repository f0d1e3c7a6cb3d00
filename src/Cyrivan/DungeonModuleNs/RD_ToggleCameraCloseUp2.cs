/*
 * On each execution of the required Executor, starts the camera along the path named by id. The
 * callback handed to StartFollowPath sends StopFollowPath to the same "FollowPath" component, so
 * the path ends when that callback is invoked.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.GearSystem;

namespace Cyrivan.DungeonModuleNs
{
    [RequireComponent(typeof(Executor))]
    public class RD_ToggleCameraCloseUp2 : MonoBehaviour
    {
        public string id;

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
            CameraSystemNs.CameraManager.Instance.SendArgumentsToComponent("FollowPath", new CameraSystemNs.CameraFollowPathArg().StartFollowPath(id, () =>
            {
                CameraSystemNs.CameraManager.Instance.SendArgumentsToComponent("FollowPath", new CameraSystemNs.CameraFollowPathArg().StopFollowPath());
            }));
        }
    }
}

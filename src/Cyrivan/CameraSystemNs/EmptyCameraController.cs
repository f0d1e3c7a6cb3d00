/*
 * Camera controller named EmptyCamera whose active update leaves the camera agent untouched.
 */
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
    public class EmptyCameraController : BaseCameraController
    {
        public override string Name
        {
            get
            {
                return "EmptyCamera";
            }
        }

        protected override void OnCameraActiveUpdate(CameraAgent cameraAgent)
        {
        }
    }
}

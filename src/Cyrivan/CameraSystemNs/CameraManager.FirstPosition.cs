using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
    /// <summary>
    /// The talk view: the camera turned to the one the player talks to (the FocusNPC component).
    /// </summary>
    public partial class CameraManager
    {
        public bool IsCameraInFirstPosition { get; private set; }

        /// <summary>
        /// Turns the camera to the one the player talks to, unless it already is.
        /// </summary>
        public void TrySetFirstPosition(Transform target)
        {
            if (IsCameraInFirstPosition || target == null || FindComponent("FocusNPC") == null)
            {
                return;
            }

            SendArgumentsToComponent("FocusNPC", new CameraFocusCharacterArg { Enable = true, SelfTransform = mFocusTransform, FocusTargetTransform = target });
            IsCameraInFirstPosition = true;
        }

        public void EndFirstPosition(Transform target)
        {
            if (!IsCameraInFirstPosition)
            {
                return;
            }

            SendArgumentsToComponent("FocusNPC", new CameraFocusCharacterArg { Enable = false, SelfTransform = mFocusTransform, FocusTargetTransform = target });
            IsCameraInFirstPosition = false;
        }
    }
}

using System;

namespace Cyrivan.CameraSystemNs
{
    /// <summary>
    /// What the "FollowPath" camera component is told: start following the camera path named
    /// PathId (OnFinishedCB runs when the path is done) or stop following.
    /// </summary>
    public class CameraFollowPathArg
    {
        public bool Enable { get; set; }

        public string PathId { get; set; }

        public Action OnFinishedCB { get; set; }

        public CameraFollowPathArg StartFollowPath(string id, Action onFinished)
        {
            Enable = true;
            PathId = id;
            OnFinishedCB = onFinished;
            return this;
        }

        public CameraFollowPathArg StopFollowPath()
        {
            Enable = false;
            return this;
        }
    }
}

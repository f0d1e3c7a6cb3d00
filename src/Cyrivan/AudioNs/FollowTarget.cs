using UnityEngine;

namespace Cyrivan.AudioNs
{
    /// <summary>
    /// Sits on a 3D effect source and keeps it on a target while a sound follows that target.
    /// </summary>
    public class FollowTarget : MonoBehaviour
    {
        public Transform tar;

        public void StartPlay(Transform target)
        {
            tar = target;
            transform.position = target.position;
        }

        public void Stop()
        {
            tar = null;
        }

        void LateUpdate()
        {
            if (tar != null)
            {
                transform.position = tar.position;
            }
        }
    }
}

using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The black mask the player wakes up behind; it is up while its object is active.
    /// </summary>
    public class WakeUpMask : MonoBehaviour
    {
        public bool HasWakeUpMask
        {
            get { return gameObject.activeInHierarchy; }
        }
    }
}

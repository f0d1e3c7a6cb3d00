/*
 * Passes trigger enter and exit events on this object to two public callbacks, but only for
 * colliders whose GameObject is named exactly "circle".
 */
using UnityEngine;

namespace Cyrivan.NminiGamesNs
{
    /// <summary>
    /// RequireComponent guarantees a BoxCollider on the object, which the trigger callbacks need to
    /// fire.
    /// </summary>
    [RequireComponent(typeof(BoxCollider))]
    public class HeadTrigger : MonoBehaviour
    {
        public System.Action<Collider> OnHeadEnterTrigger;
        public System.Action<Collider> OnHeadExitTrigger;

        private void OnTriggerEnter(Collider other)
        {
            if (!other.gameObject.name.Equals("circle"))
            {
                return;
            }
            // Nothing is raised while no handler is attached.
            if(OnHeadEnterTrigger != null)
            {
                OnHeadEnterTrigger.Invoke(other);
            }
        }

        void OnTriggerExit(Collider other)
        {
            if (!other.gameObject.name.Equals("circle"))
            {
                return;
            }
            if (OnHeadExitTrigger != null)
            {
                OnHeadExitTrigger.Invoke(other);
            }
        }
    }
}

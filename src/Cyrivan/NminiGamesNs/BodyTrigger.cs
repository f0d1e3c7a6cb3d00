/*
 * Forwards trigger enter and exit events on this box collider to the two Action fields, but only
 * for colliders whose GameObject is named exactly "circle". All other colliders are ignored, and
 * nothing is called when no listener is attached.
 */
using UnityEngine;
using System;

namespace Cyrivan.NminiGamesNs
{
    [RequireComponent(typeof(BoxCollider))]
    public class BodyTrigger : MonoBehaviour
    {

        public Action<Collider> OnBodyEnterTrigger;
        public Action<Collider> OnBodyExitTrigger;

        void OnTriggerEnter(Collider other)
        {
            if (!other.gameObject.name.Equals("circle"))
            {
                return;
            }

            if (OnBodyEnterTrigger != null)
            {

                OnBodyEnterTrigger(other);
            }

        }

        void OnTriggerExit(Collider other)
        {
            if (!other.gameObject.name.Equals("circle"))
            {
                return;
            }

            if (OnBodyExitTrigger != null)
            {

                OnBodyExitTrigger(other);
            }
        }
    }
}

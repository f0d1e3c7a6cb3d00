/*
 * Takes over every Actor that enters this trigger: the actor is asked to stop with a token private
 * to this trigger, deactivated, and remembered once. RecoverActors reactivates each remembered
 * actor that still exists, releases the stop with the same token, and empties the list.
 */
using Cyrivan;
using Cyrivan.ActorNs;
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.NminiGamesNs
{
    public class CatchTrigger : MonoBehaviour
    {
        private List<Actor> actors;

        /// <summary>
        /// The same object is passed to ClaimStop and ReleaseStop, so each release matches the
        /// claim this trigger made.
        /// </summary>
        private object obj = new object();

        void OnEnable()
        {
            // The list is created on the first enable and kept across later disable and enable
            // cycles; RecoverActors checks for null in case it is called before that.
            if (actors == null)
            {
                actors = new List<Actor>();
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            var actor = other.GetComponent<Actor>();
            // The Contains check stops an actor from being claimed and added twice if it enters
            // again.
            if (actor != null && !actors.Contains(actor))
            {
                actor.ClaimStop(obj);
                actor.gameObject.SetActive(false);
                actors.Add(actor);
            }
        }

        public void RecoverActors()
        {
            if (actors == null) { return; }
            for(int i = 0; i < actors.Count; i++)
            {
                // Actors destroyed since they were caught compare equal to null and are skipped.
                if(actors[i] != null)
                {
                    actors[i].gameObject.SetActive(true);
                    actors[i].ReleaseStop(obj);
                }
            }
            actors.Clear();
        }
    }
}

/*
 * Tracks whether the player's actor overlaps this trigger collider, which MultiAreaTrigger reads
 * through HaveStack. When the player enters, it keeps the player's collider in m_actor and sets
 * the actor's GearInfo.multiArea to this. Exit clears that reference, and so does disabling.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;

namespace Cyrivan.GearSystem
{
    public class MultiArea : MonoBehaviour
    {
        private Collider m_collider;
        private Collider m_actor;

        private void Awake()
        {
            m_collider = GetComponent<Collider>();
            m_collider.isTrigger = true;
        }

        private void OnTriggerEnter(Collider other)
        {
            Actor actor = other.GetComponent<Actor>();

            if (Module<Player>.Self.actor == actor)
            {
                m_actor = other;
                other.GetComponent<Actor>().GearInfo.multiArea = this;
            }
        }
        /// <summary>
        /// Any actor leaving clears its own reference, not only the player, and m_actor stays set
        /// after the exit.
        /// </summary>
        public void OnTriggerExit(Collider other)
        {
            Actor actor = other.GetComponent<Actor>();
            if (!actor) return;
            other.GetComponent<Actor>().GearInfo.multiArea = null;
        }

        public bool HaveStack()
        {
            // Before the player has ever entered, there is no collider to test and the answer is
            // false.
            if (!m_actor) return false;

            // This compares axis-aligned world bounding boxes, which can intersect while the
            // colliders themselves do not touch.
            return m_collider.bounds.Intersects(m_actor.bounds);
        }

        void OnDisable()
        {
            if (!m_actor) return;

            Actor actor = m_actor.GetComponent<Actor>();
            if (actor == null) return;

            actor.GetComponent<Actor>().GearInfo.multiArea = null;
        }
    }
}

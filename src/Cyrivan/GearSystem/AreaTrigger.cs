/*
 * Fires when the player's actor enters the trigger collider, and removes that collider when the
 * trigger stops, so later entries can no longer reach it.
 */
using UnityEngine;
using Cyrivan.ModuleNs;

namespace Cyrivan.GearSystem
{
    [Help(help = "当玩家进入添加了该Trigger时，触发（被动）。")]
    public class AreaTrigger : ConditionTrigger
    {
        private Collider trigger;
        protected override void Awake()
        {
            base.Awake();

            trigger = GetComponent<Collider>();
            trigger.isTrigger = true;
        }

        public void OnTriggerEnter(Collider other)
        {
            // Only the transform of the player's own actor counts, and every other collider is
            // ignored.
            if (other.transform != Module<Player>.Self.actor.transform)
            {
                return;
            }

            OnTrigger();
        }

        protected override void OnStopTrigger()
        {
            base.OnStopTrigger();

            // If the collider is already gone, the check skips Destroy.
            if (trigger)
            {
                Destroy(trigger);
            }
        }
    }
}

/*
 * Fires when the player's actor enters the trigger collider and again when it leaves. havePlayer
 * makes sure repeated enter or exit events, without the opposite event in between, fire only once.
 * Nothing here destroys the collider, so the cycle can repeat.
 */
using UnityEngine;
using Cyrivan.ModuleNs;

namespace Cyrivan.GearSystem
{
    [Help(help = "当玩家进入添加了该Trigger时，触发（被动）。当玩家离开Trigger，同样触发。并且永不销毁。")]
    public class DoubleAreaTrigger : ConditionTrigger
    {
        private Collider trigger;
        private bool havePlayer;

        protected override void Awake()
        {
            base.Awake();

            trigger = GetComponent<Collider>();
            trigger.isTrigger = true;
        }

        public void OnTriggerEnter(Collider other)
        {
            if (other.transform != Module<Player>.Self.actor.transform)
            {
                return;
            }

            // A repeated enter before any exit finds havePlayer already true and does not fire
            // again.
            if (!havePlayer)
            {
                OnTrigger();
            }

            havePlayer = true;
        }

        public void OnTriggerExit(Collider other)
        {
            if (other.transform != Module<Player>.Self.actor.transform)
            {
                return;
            }

            // An exit without a recorded entry only resets the flag.
            if (havePlayer)
            {
                OnTrigger();
            }
            havePlayer = false;
        }
    }
}

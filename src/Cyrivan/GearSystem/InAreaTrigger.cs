/*
 * Calls OnTrigger on every physics step in which the player's actor stays inside the trigger
 * collider. This class adds no rate limit of its own.
 */
using UnityEngine;
using Cyrivan.ModuleNs;

namespace Cyrivan.GearSystem
{
    /// <summary>
    /// 进入区域触发器
    /// </summary>
    [Help(help = "当玩家处于该Trigger中时，会一直触发。")]
    public class InAreaTrigger : HaveCoolDownTrigger
    {
        private Collider trigger;
        protected override void Awake()
        {
            base.Awake();

            trigger = GetComponent<Collider>();
            trigger.isTrigger = true;
        }

        public void OnTriggerStay(Collider other)
        {
            // Colliders other than the player's actor transform are ignored.
            if (other.transform != Module<Player>.Self.actor.transform)
            {
                return;
            }

            OnTrigger();
        }
    }
}

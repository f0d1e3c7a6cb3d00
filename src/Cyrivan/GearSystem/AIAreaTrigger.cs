/*
 * Marks actors standing in this trigger collider by pointing their GearInfo.areaTrigger at this
 * component, but fires only when Trigger is called from outside. Entering sets the reference and
 * records the actor once in actorList. Leaving clears the reference and drops the actor. Disabling
 * clears the reference on every recorded actor.
 */
using UnityEngine;
using System.Collections.Generic;
using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;

namespace Cyrivan.GearSystem
{
    [Help(help = "在AI进入该区域之后，可使用相应节点选择是否触发该Trigger。")]
    public class AIAreaTrigger : ConditionTrigger
    {
        private Collider trigger;

        public string TriggerAIKey;

        private List<Actor> actorList = new List<Actor>();

        protected override void Awake()
        {
            base.Awake();

            // Awake forces the collider into trigger mode, so a Collider is expected on the same
            // object.
            trigger = GetComponent<Collider>();
            trigger.isTrigger = true;
        }

        public void Trigger()
        {
            OnTrigger();
        }

        private void OnTriggerEnter(Collider other)
        {
            Actor actor = other.GetComponent<Actor>();

            if (!actor) return;

            actor.GearInfo.areaTrigger = this;

            // The reference is set again for an actor that is already listed, while the list keeps
            // each actor only once.
            if (actorList.Contains(actor)) return;
            actorList.Add(actor);
        }

        public void OnTriggerExit(Collider other)
        {
            Actor actor = other.GetComponent<Actor>();

            if (!actor) return;
            actor.GearInfo.areaTrigger = null;

            actorList.Remove(actor);
        }

        public void OnDisable()
        {
            // The actors stay in actorList here; only their references are cleared.
            for (int i = 0; i < actorList.Count; i++)
            {
                actorList[i].GearInfo.areaTrigger = null;
            }
        }
    }
}

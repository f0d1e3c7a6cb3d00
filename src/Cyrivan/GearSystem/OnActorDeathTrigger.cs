/*
 * Fires when the Actor on the same object raises its killEvent. Without an Actor on the object,
 * nothing is subscribed and it never fires.
 */
using UnityEngine;
using Cyrivan.ActorNs;

namespace Cyrivan.GearSystem
{
    [Help(help = "当添加该Trigger的Actor死亡时，触发（被动）【仅适用于Actor】。")]
    public class OnActorDeathTrigger : Trigger
    {
        protected override void Start()
        {
            base.Start();
            Actor _character = GetComponent<Actor>();
            if (_character != null)
            {
                // The lambda ignores the event's argument.
                _character.killEvent += (y) => OnTrigger();
            }
        }
    }
}

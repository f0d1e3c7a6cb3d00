/*
 * Alternates between On and Close each time the base trigger stops, starting with On, and keeps
 * the current state in triggerOn. Subclasses supply the actual actions by overriding the two empty
 * methods.
 */
using UnityEngine;
using Cyrivan.ModuleNs;

namespace Cyrivan.GearSystem
{
    public class ProactiveSelfActionTrigger : ProactiveTrigger
    {
        protected bool triggerOn=false;

        protected virtual void On()
        {

        }

        protected virtual void Close()
        {

        }
        protected override void OnStopTrigger()
        {
            base.OnStopTrigger();

            // triggerOn flips after every call, so the order is On, Close, On and so on.
            if (!triggerOn)
            {
                On();
                triggerOn = true;
            }
            else
            {
                Close();
                triggerOn = false;
            }
        }
    }
}

/*
 * Lets other code fire the trigger on demand through TriggerIt, which forwards to OnTrigger.
 */
using UnityEngine;

namespace Cyrivan.GearSystem
{
    [Help(help = "事件触发器。")]
    public class EventTrigger : HaveCoolDownTrigger
    {
        public void TriggerIt()
        {
            OnTrigger();
        }
    }
}

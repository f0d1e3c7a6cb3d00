using UnityEngine;

namespace Cyrivan.GearSystem
{
    /// <summary>
    /// A trigger that, once fired, ignores further calls for coolDownTime seconds.
    /// </summary>
    public abstract class HaveCoolDownTrigger : Trigger
    {
        public float coolDownTime = 1f;

        private float lastTriggerTime = float.NegativeInfinity;

        protected override bool CanTrigger()
        {
            if (Time.time - lastTriggerTime < coolDownTime)
            {
                return false;
            }
            lastTriggerTime = Time.time;
            return true;
        }
    }
}

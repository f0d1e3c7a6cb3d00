using UnityEngine;
using Cyrivan.SkillNs;

namespace Cyrivan.EquipmentNs
{
    /// <summary>
    /// A held tool that works in strokes (drill, axe, pickaxe, gun): each Tick while not working
    /// asks the wearer to begin a stroke; a stroke lasts interval seconds of ticks, then the wearer
    /// ends it. Reset starts the stroke's time again (the action looped).
    /// </summary>
    public abstract class IntervalSkillEquipment : MonoBehaviour
    {
        public interface IWearer
        {
            bool Begin();
            void End();
        }

        public float interval = 1f;
        public float range = 2f;

        IWearer wearer;
        float elapsed;

        public bool Working { get; private set; }

        public void SetWearer(IWearer wearer)
        {
            this.wearer = wearer;
        }

        public void Tick()
        {
            if (wearer == null)
                return;
            if (!Working)
            {
                Working = wearer.Begin();
                elapsed = 0f;
                return;
            }
            elapsed += Time.deltaTime;
            if (elapsed >= interval)
            {
                Working = false;
                wearer.End();
            }
        }

        public void Reset()
        {
            elapsed = 0f;
        }

        /// <summary>
        /// What the tool's stroke hits: the first receiver within range in front of it, or null.
        /// </summary>
        public virtual ISkillReceivable FetchSkillReceiver()
        {
            RaycastHit hit;
            if (Physics.Raycast(transform.position, transform.forward, out hit, range) && hit.collider != null)
                return hit.collider.GetComponentInParent<ISkillReceivable>();
            return null;
        }
    }
}

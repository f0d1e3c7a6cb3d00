using System.Collections.Generic;
using Cyrivan.ModuleNs;

namespace Cyrivan
{
    /// <summary>
    /// The interaction button: of the enabled targets that can act now, the one of least weight
    /// (the nearest) is made active each frame, and the player's interact actions go to it. A
    /// target with a filter tag is offered only while the held item's filter tags name it.
    /// </summary>
    public class InteractBtnMgr : UpdatableModule<InteractBtnMgr>
    {
        private List<IInteractBtn> targets = new List<IInteractBtn>();
        private IInteractBtn current;
        private int[] filterTags;
        private bool enable = true;

        /// <summary>
        /// The target the interact button acts on now; null when none.
        /// </summary>
        public IInteractBtn Current
        {
            get { return current; }
        }

        public bool Enable
        {
            get { return enable; }
            set
            {
                enable = value;
                if (!enable)
                {
                    SetCurrent(null);
                }
            }
        }

        public void Register(IInteractBtn target)
        {
            if (!targets.Contains(target))
            {
                targets.Add(target);
            }
        }

        public void Unregister(IInteractBtn target)
        {
            targets.Remove(target);
            if (current == target)
            {
                current = null;
            }
        }

        /// <summary>
        /// The held item's filter tags; null when it has none.
        /// </summary>
        public void SetFilterTag(int[] tags)
        {
            filterTags = tags;
        }

        /// <summary>
        /// False when no target is active or it does not take the action.
        /// </summary>
        public bool TryDoAction(InputSolutionNs.ActionType action)
        {
            return enable && current != null && current.TryDoAction(action);
        }

        protected override void OnInit()
        {
            base.OnInit();
            enable = true;
            filterTags = null;
        }

        protected override void Update()
        {
            if (!enable)
            {
                return;
            }
            IInteractBtn best = null;
            float bestWeight = float.MaxValue;
            foreach (IInteractBtn target in targets.ToArray())
            {
                float weight;
                if (PassFilter(target.GetFilterTag()) && target.CanExecute(out weight) && (best == null || weight < bestWeight))
                {
                    best = target;
                    bestWeight = weight;
                }
            }
            SetCurrent(best);
        }

        private bool PassFilter(int tag)
        {
            return tag < 0 || (filterTags != null && System.Array.IndexOf(filterTags, tag) >= 0);
        }

        private void SetCurrent(IInteractBtn target)
        {
            if (current == target)
            {
                return;
            }
            if (current != null)
            {
                current.Activate(false);
            }
            current = target;
            if (current != null)
            {
                current.Activate(true);
            }
        }
    }
}

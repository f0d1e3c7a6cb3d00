using System.Collections.Generic;
using Cyrivan.AttrNs;

namespace Cyrivan.BuffNs
{
    /// <summary>
    /// The buffs on an actor. A buff puts its modifier on the actor's attributes while it is on,
    /// drives its Hp/Cp/Vp rate through the subject each frame, and is told to the observer as it
    /// comes and goes. A buff with the id of one already on replaces it.
    /// </summary>
    public class Buff
    {
        private Attr attr;

        private IObserver observer;

        private ISubject subject;

        public List<BuffItem> list { get; private set; }

        public Buff(Attr attr, IObserver observer, ISubject subject)
        {
            this.attr = attr;
            this.observer = observer;
            this.subject = subject;
            list = new List<BuffItem>();
        }

        public bool AddBuff(BuffItem item)
        {
            if (item == null)
            {
                return false;
            }
            BuffItem old = Find(item.id);
            if (old != null)
            {
                RemoveBuff(old);
            }
            list.Add(item);
            if (item.modifier != null)
            {
                attr.AddModifier(item.modifier);
            }
            if (observer != null)
            {
                observer.BuffAdded(item);
            }
            return true;
        }

        public bool RemoveBuff(BuffItem item)
        {
            if (!list.Remove(item))
            {
                return false;
            }
            if (item.modifier != null)
            {
                attr.RemoveModifier(item.modifier);
            }
            if (observer != null)
            {
                observer.BuffRemoved(item);
            }
            return true;
        }

        public BuffItem Find(int id)
        {
            return list.Find(b => b.id == id);
        }

        public void Clear()
        {
            for (int i = list.Count - 1; i >= 0; --i)
            {
                RemoveBuff(list[i]);
            }
        }

        public void Tick()
        {
            float deltaTime = UnityEngine.Time.deltaTime;
            for (int i = list.Count - 1; i >= 0; --i)
            {
                BuffItem item = list[i];
                if (item.rateType != ActorNs.Actor.EType.Max && subject != null)
                {
                    TimedBuffItem timed = item as TimedBuffItem;
                    subject.AddAttr(item.rateType, item.rate, timed != null ? timed.Time : -1f);
                }
                if (!item.Tick(deltaTime))
                {
                    RemoveBuff(item);
                }
            }
        }
    }
}

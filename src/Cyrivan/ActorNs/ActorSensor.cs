using System.Collections.Generic;

namespace Cyrivan.ActorNs
{
    /// <summary>
    /// What an actor's AI senses with; whoever must keep it from sensing (a talk, a cutscene)
    /// locks it with an object of its own and unlocks it with the same one.
    /// </summary>
    public class ActorSensor
    {
        private List<object> locks = new List<object>();

        public bool Locked
        {
            get { return locks.Count > 0; }
        }

        public void AddLock(object obj)
        {
            if (!locks.Contains(obj))
            {
                locks.Add(obj);
            }
        }

        public void RemoveLock(object obj)
        {
            locks.Remove(obj);
        }
    }
}

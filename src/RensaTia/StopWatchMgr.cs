using System.Collections.Generic;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace RensaTia
{
    /// <summary>
    /// The countdown timers that scripts start and stop by id. A timer counts down in game
    /// frames and is dropped when it runs out.
    /// </summary>
    public class StopWatchMgr : UpdatableModule<StopWatchMgr>
    {
        private readonly Dictionary<int, float> left = new Dictionary<int, float>();

        /// <summary>
        /// Starts the timer, or starts it again from the full time.
        /// </summary>
        public void Start(int id, float seconds)
        {
            left[id] = seconds;
        }

        public void Stop(int id)
        {
            left.Remove(id);
        }

        protected override void Update()
        {
            foreach (int id in new List<int>(left.Keys))
            {
                left[id] -= Time.deltaTime;
                if (left[id] <= 0f)
                {
                    left.Remove(id);
                    Debug.Log("stop watch " + id + " ran out");
                }
            }
        }
    }
}

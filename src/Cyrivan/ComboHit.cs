using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// Counts the player's hits in a row: a hit within Interval seconds of the last one adds to
    /// the count, a later one starts it again at 1.
    /// </summary>
    public class ComboHit
    {
        const float Interval = 2f;

        float lastTime = float.MinValue;

        public int Count { get; private set; }

        public void AddCount()
        {
            if (Time.time - lastTime > Interval)
            {
                Count = 0;
            }

            Count++;
            lastTime = Time.time;
        }
    }
}

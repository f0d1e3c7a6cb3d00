using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// Stops the game's time while any screen that pauses the game is open: each Stop needs its
    /// Resume, and time runs again after the last one.
    /// </summary>
    public class GameRunner : Singleton<GameRunner>
    {
        private int stops;

        public void Stop()
        {
            stops++;
            Time.timeScale = 0f;
        }

        public void Resume()
        {
            if (stops > 0 && --stops == 0)
            {
                Time.timeScale = 1f;
            }
        }
    }
}

using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// The season debug switch: while on, it reports the game date and its season at once and at
    /// every game hour.
    /// </summary>
    public class TimeManagerDebuger : MonoBehaviour
    {
        void OnEnable()
        {
            Module<TimeManager>.Self.HourChangedEvent += Report;
            Report();
        }

        void OnDisable()
        {
            if (Module<TimeManager>.Self != null)
            {
                Module<TimeManager>.Self.HourChangedEvent -= Report;
            }
        }

        private void Report()
        {
            TimeManager clock = Module<TimeManager>.Self;
            Debug.Log("season debug: " + clock.DateTime + " " + clock.SeasonPhase);
        }
    }
}

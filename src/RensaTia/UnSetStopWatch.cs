/*
 * Immediate action that reads a stopwatch ID, logs it, and asks the stopwatch manager to stop that
 * stopwatch.
 */
using MiraFen;
using UnityEngine;
using Cyrivan.ModuleNs;

namespace RensaTia
{
    public class UnSetStopWatch : ActionImmediate
    {
        public UnSetStopWatch()
        {
        }

        protected override bool Exec()
        {
            int id = (int)CCType.GetID(mInfo, mTrigger).Value;

            // The log runs before Stop is called.
            UnityEngine.Debug.Log("<color=cyan>计时器功能，停止计时器：[" + id + "].</color>");

            Module<StopWatchMgr>.Self.Stop(id);

            return true;
        }
    }
}

/*
 * Immediate action that starts the stopwatch with the given ID through the stopwatch manager,
 * running for a float "sec" duration, and then logs the ID and the duration.
 */
using MiraFen;
using UnityEngine;
using Cyrivan.ModuleNs;

namespace RensaTia
{
    public class SetStopWatch : ActionImmediate
    {
        public SetStopWatch()
        {
        }

        protected override bool Exec()
        {
            int id = (int)CCType.GetID(mInfo, mTrigger).Value;
            float value = (float)Util.GetVarRefOrValue(mInfo, "sec", VarValue.EType.Float, mTrigger).Value;

            // The duration is passed as a float, so fractional seconds such as 1.5 can be given.
            Module<StopWatchMgr>.Self.Start(id, value);

            UnityEngine.Debug.Log("<color=cyan>计时器功能，设置计时器：[" + id + "]，计时器总时间为：" + value + "</color>");

            return true;
        }
    }
}

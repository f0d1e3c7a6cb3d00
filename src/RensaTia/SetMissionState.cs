/*
 * Immediate action that reads a mission ID and an integer "state" parameter and passes both to the
 * mission manager's SetMissionState.
 */
using MiraFen;
using Cyrivan.Missions;
using UnityEngine;

namespace RensaTia
{
    public class SetMissionState : ActionImmediate
    {
        public SetMissionState()
        {
        }

        protected override bool Exec()
        {
            int id = (int)CCType.GetMissionId(mInfo, mTrigger).Value;
            int value = (int)Util.GetVarRefOrValue(mInfo, "state", VarValue.EType.Int, mTrigger).Value;

            UnityEngine.Debug.Log(string.Format("SetMissionState: {0}", id));
            // The manager's boolean result becomes the action's own success flag.
            return MissionManager.GetInstance.SetMissionState(id,value);
        }
    }
}

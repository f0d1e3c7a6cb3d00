/*
 * Queues the script with the given missionId for loading in the trigger's script container;
 * negative ids are logged and the action returns false.
 */
using UnityEngine;

namespace MiraFen
{
    public class ActionLoadScript : ActionImmediate
    {
        protected override bool Exec()
        {
            VarRef missionId = Util.GetVarRefOrValue(mInfo, "missionId", VarValue.EType.Int, mTrigger);
            if ((int)missionId.Value < 0)
            {
                Debug.LogError("error script id:" + missionId);
                return false;
            }
            mTrigger.Parent.Parent.AddToLoadList((int)missionId.Value);
            return true;
        }
    }
}

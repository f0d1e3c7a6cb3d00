/*
 * Stops one or more running scripts when a trigger action runs, choosing them by the missionId
 * value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MiraFen
{
    public class ActionEndScript : ActionImmediate
    {
        protected override bool Exec()
        {
            VarRef missionId = Util.GetVarRefOrValue(mInfo, "missionId", VarValue.EType.Int, mTrigger);
            int id = (int)missionId.Value;
            PsScript.EResult result = Util.GetScriptResult(mInfo);
            UnityEngine.Debug.Log("end mission: " + id);
            // 0 means the trigger's own script, and a positive id is looked up in the container;
            // the result is true only when that script was found and asked to stop.
            if (id >= 0)
            {
                PsScript script = null;
                if (id == 0)
                {
                    script = mTrigger.Parent;
                }
                else
                {
                    script = mTrigger.Parent.Parent.FindScriptById(id);
                }

                if (script != null)
                {
                    script.RequireStop(result);
                    return true;
                }
            }
            else
            {
                // stop all missions, except self when id is -2
                List<PsScript> scriptList = new List<PsScript>(mTrigger.Parent.Parent.CurScript);
                // Works on a copy, so dropping self leaves the container's list as it is; -1 or
                // other negatives stop every script including self, and this path returns false.
                if (id == -2)
                {
                    scriptList.Remove(mTrigger.Parent);
                }

                if (scriptList.Count > 0)
                {
                    foreach (PsScript s in scriptList)
                    {
                        s.RequireStop(result);
                    }
                }
            }
            return false;
        }
    }
}

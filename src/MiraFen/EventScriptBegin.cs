/*
 * Event that accepts a script-begin emission only for the script whose id matches missionId.
 */
namespace MiraFen
{
    public class EventScriptBegin : Event
    {
        // set scriptIdRef to 0 if want to find self
        private VarRef mScriptIdRef;
        public override bool Parse()
        {
            if (!base.Parse())
            {
                return false;
            }
            mScriptIdRef = Util.GetVarRefOrValue(mInfo, "missionId", VarValue.EType.Int, mTrigger);
            return true;
        }

        public override bool Filter(params object[] param)
        {
            // Exactly one argument of type PsScript is required; anything else is rejected.
            if (param.Length != 1)
            {
                return false;
            }
            PsScript script = param[0] as PsScript;
            if (script == null)
            {
                return false;
            }
            // Read on every call, so a variable reference tracks its current value; with 0 and a
            // parent script id of 12, only script 12 matches.
            int id = (int)mScriptIdRef.Value;
            if (id == 0)
            {
                id = mTrigger.Parent.Id;
            }
            if (script.Id != id)
            {
                return false;
            }
            return true;
        }
    }
}

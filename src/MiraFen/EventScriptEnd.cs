/*
 * Event that accepts a script-end emission for the script whose id matches missionId, optionally
 * only for one result.
 */
namespace MiraFen
{
    public class EventScriptEnd : Event
    {
        // set scriptIdRef to 0 if want to find self
        private VarRef mScriptIdRef;
        /// <summary>
        /// Max means any result.
        /// </summary>
        private PsScript.EResult mResult = PsScript.EResult.Max;
        public override bool Parse()
        {
            if (!base.Parse())
            {
                return false;
            }
            mScriptIdRef = Util.GetVarRefOrValue(mInfo, "missionId", VarValue.EType.Int, mTrigger);
            mResult = Util.GetScriptResult(mInfo);
            return true;
        }

        public override bool Filter(params object[] param)
        {
            if (param.Length != 1)
            {
                return false;
            }
            PsScript script = param[0] as PsScript;
            if (script == null)
            {
                return false;
            }
            // id 0 stands for the trigger's own script.
            int id = (int)mScriptIdRef.Value;
            if (id == 0)
            {
                id = mTrigger.Parent.Id;
            }
            if (script.Id != id)
            {
                return false;
            }
            // The result is checked only when both sides differ from Max: configured A and script
            // B are rejected, while Max on either side is accepted.
            if (mResult != PsScript.EResult.Max && script.Result != PsScript.EResult.Max && script.Result != mResult)
            {
                return false;
            }
            return true;
        }
    }
}

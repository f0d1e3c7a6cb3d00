/*
 * Immediate action that resolves a scenecut ID reference once in Parse, then reads its current
 * value and logs it on each Exec.
 */
using MiraFen;

namespace RensaTia
{
    public class PlayScenecut : ActionImmediate
    {
        /// <summary>
        /// Set only by Parse, which Exec relies on having run first.
        /// </summary>
        VarRef scenecutID;

        public PlayScenecut()
        {
        }

        public override bool Parse()
        {
            this.scenecutID = CCType.GetScenecutId(mInfo, mTrigger);
            return true;
        }

        protected override bool Exec()
        {
            int value = (int)this.scenecutID.Value;
            Debug.Log("<color=white> Play Scenecut------- Play Scenecut: " + value + "</color>");

            return true;
        }
    }
}

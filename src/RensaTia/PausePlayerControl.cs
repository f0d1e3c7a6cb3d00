/*
 * Immediate action that logs an error message on every run but still returns true, so callers see
 * success.
 */
using MiraFen;

namespace RensaTia
{
    public class PausePlayerControl : ActionImmediate
    {
        public PausePlayerControl()
        {
        }

        protected override bool Exec()
        {
            Debug.LogError("PausePlayerControl --->此Action已无效！");
            return true;
        }
    }
}

/*
 * Immediate action whose Exec reads no parameters and always reports success.
 */
using MiraFen;

namespace RensaTia
{
    public class SetMissionActiveNPC : ActionImmediate
    {
        public SetMissionActiveNPC()
        {
        }

        protected override bool Exec()
        {
            return true;
        }
    }
}

/*
 * Immediate action whose Exec reads no parameters and returns true unconditionally.
 */
using MiraFen;

namespace RensaTia
{
    public class RemovePartner : ActionImmediate
    {
        public RemovePartner()
        {
        }

        protected override bool Exec()
        {
            return true;
        }
    }
}

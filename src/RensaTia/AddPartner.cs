/*
 * Immediate action whose Exec reads no parameters and simply returns true.
 */
using MiraFen;

namespace RensaTia
{
    public class AddPartner : ActionImmediate
    {
        public AddPartner()
        {
        }

        protected override bool Exec()
        {
            return true;
        }
    }
}

/*
 * Immediate action whose Exec always returns false, so every run reports failure.
 */
using MiraFen;

namespace RensaTia
{
    public class StopCurrentConversation : ActionImmediate
    {
        public StopCurrentConversation()
        {
        }

        protected override bool Exec()
        {
            return false;
        }
    }
}

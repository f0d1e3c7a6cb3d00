using MiraFen;
using Cyrivan.Missions;
using Cyrivan.ModuleNs;

namespace RensaTia
{
    /// <summary>
    /// Ends the lead: the villager goes on to the place alone.
    /// </summary>
    public class EndFollowNpc : ActionImmediate
    {
        public EndFollowNpc()
        {
        }

        protected override bool Exec()
        {
            Module<FollowNpcManager>.Self.EndFollowNpc();
            return true;
        }
    }
}

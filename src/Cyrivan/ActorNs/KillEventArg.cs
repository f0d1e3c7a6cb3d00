using Cyrivan.SkillNs;

namespace Cyrivan.ActorNs
{
    /// <summary>
    /// Raised when an actor dies: the actor, and the caster that last hit it (null for a kill
    /// without a killer).
    /// </summary>
    public class KillEventArg
    {
        public ISkillCastable killer;
        public Actor actor;
    }
}

namespace Cyrivan.ActorNs
{
    /// <summary>
    /// Raised when a dead actor comes back.
    /// </summary>
    public class ReviveEventArg
    {
        public Actor actor;

        public ReviveEventArg(Actor actor)
        {
            this.actor = actor;
        }
    }
}

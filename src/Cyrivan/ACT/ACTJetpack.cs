namespace Cyrivan.ACT
{
    /// <summary>
    /// Flying on the jet pack: while it lifts, the actor has no gravity; once gravity is back the
    /// action has ended its flight (IsEnd) and coasts down until the actor is on the ground.
    /// </summary>
    public class ACTJetpack : ACTAction
    {
        protected override bool OnStart(ACTPara para)
        {
            actor.SetBool("Jetpack", true);
            return true;
        }

        protected override ACTResult OnUpdate()
        {
            if (state == ACTState.Running && actor.HaveGravity)
            {
                state = ACTState.End;
            }
            if (state == ACTState.End && actor.IsGround())
            {
                return ACTResult.Success;
            }
            return ACTResult.Running;
        }

        protected override void OnEnd()
        {
            actor.SetBool("Jetpack", false);
        }
    }
}

namespace Cyrivan.ACT
{
    /// <summary>
    /// A state the actor stays in until it is stopped (stunned, holding in both hands), shown by
    /// an animator bool.
    /// </summary>
    public class ACTBool : ACTAction
    {
        private string animBool;

        public ACTBool(string animBool)
        {
            this.animBool = animBool;
        }

        protected override bool OnStart(ACTPara para)
        {
            actor.SetBool(animBool, true);
            return true;
        }

        protected override ACTResult OnUpdate()
        {
            return ACTResult.Running;
        }

        protected override void OnEnd()
        {
            actor.SetBool(animBool, false);
        }
    }
}

namespace Cyrivan.ACT
{
    /// <summary>
    /// Sitting on a free seat until stopped; the seat is freed as the actor stands up.
    /// </summary>
    public class ACTSit : ACTAction
    {
        private Seat seat;

        protected override bool OnStart(ACTPara para)
        {
            ACTSitPara p = para as ACTSitPara;
            if (p == null || p.seat == null || !p.seat.IsEmpty())
            {
                return false;
            }
            seat = p.seat;
            seat.SetPassenger(actor);
            actor.SetBool("Sit", true);
            return true;
        }

        protected override ACTResult OnUpdate()
        {
            return ACTResult.Running;
        }

        protected override void OnEnd()
        {
            actor.SetBool("Sit", false);
            if (seat != null && seat.IsSamePassenger(actor))
            {
                seat.SetPassenger(null);
            }
            seat = null;
        }
    }
}

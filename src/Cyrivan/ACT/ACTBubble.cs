using Cyrivan.MessageSystem;

namespace Cyrivan.ACT
{
    /// <summary>
    /// A line of text over the actor's head for a while (the HUD's AddBubble).
    /// </summary>
    public class ACTBubble : ACTAction
    {
        private float time;

        protected override bool OnStart(ACTPara para)
        {
            ACTBubblePara p = para as ACTBubblePara;
            if (p == null)
            {
                return false;
            }
            time = p.time;
            MessageManager.Instance.Dispatch("AddBubble", new object[] { actor, TextMgr.GetStr(p.bubbleId), p.time, p.type });
            return true;
        }

        protected override ACTResult OnUpdate()
        {
            time -= UnityEngine.Time.deltaTime;
            return time > 0f ? ACTResult.Running : ACTResult.Success;
        }
    }
}

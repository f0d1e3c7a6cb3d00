using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.ACT
{
    /// <summary>
    /// Puts the actor at a place at once: in another scene through ActorMgr, which (de)activates
    /// it with that scene, or where it is.
    /// </summary>
    public class ACTTransfer : ACTAction
    {
        protected override bool OnStart(ACTPara para)
        {
            ACTransferPara p = para as ACTransferPara;
            if (p == null)
            {
                return false;
            }
            if (!string.IsNullOrEmpty(p.sceneName) && p.sceneName != actor.SceneName)
            {
                Module<ActorMgr>.Self.MoveToScenario(actor, p.sceneName, p.pos);
            }
            actor.gamePos = p.pos;
            actor.gameRot = Quaternion.Euler(p.euler);
            return true;
        }

        protected override ACTResult OnUpdate()
        {
            return ACTResult.Success;
        }
    }
}

/*
 * A guide tip that cancels after the player is seen fast-running on enough checks. Each
 * CheckCancel call that finds a running Move action in FastRun mode adds one to a counter that is
 * never reset, so the checks need not be consecutive.
 */
using UnityEngine;
using Cyrivan.ModuleNs;

namespace Cyrivan.Missions
{
    class GuideTipRush : GuideTip
    {
        int countValue = 0;
        int cancelThreshold = 3;

        public GuideTipRush(GuideTipsType tipType, int contentId, GuideTipsCategory category)
            : base(tipType, contentId, category)
        {
        }

        public override bool CheckCancel()
        {
            if (base.CheckCancel() == true)
                return true;
            if (Module<Player>.Self.actor.IsActionRunning(ACT.ACType.Move)
                && Module<Player>.Self.actor.GetAction<ACT.ACTMove>(ACT.ACType.Move).MoveMode == ActorNs.MoveMode.FastRun)
            {
                countValue++;
                // The comparison is strict, so with a threshold of 3 the fourth counted check
                // cancels.
                if (countValue > cancelThreshold)
                    return true;
            }
            return false;
        }

    }
}

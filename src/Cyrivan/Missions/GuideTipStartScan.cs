/*
 * A guide tip tied to the two voxel dungeon scenarios. CheckShow is true only when the current
 * scenario name is exactly "VoxelDungeon" or "VoxelDungeon2", and CheckHide is its exact negation.
 * CheckCancel first defers to the base, then dismisses the tip when F is down.
 */
using UnityEngine;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;

namespace Cyrivan.Missions
{
    class GuideTipStartScan : GuideTip
    {
        public GuideTipStartScan(GuideTipsType tipType, int contentId, GuideTipsCategory category)
            : base(tipType, contentId, category)
        {
        }

        public override bool CheckCancel()
        {
            if (base.CheckCancel() == true)
                return true;
            // Input is polled on every check, so F held down at any check cancels the tip, not
            // only the frame it is pressed.
            if (Input.GetKey(KeyCode.F) || Input.GetKeyDown(KeyCode.F))
                return true;
            return false;
        }

        public override bool CheckHide()
        {
            if (Module<ScenarioModule>.Self.CurrentScenarioName != "VoxelDungeon"
                && Module<ScenarioModule>.Self.CurrentScenarioName != "VoxelDungeon2")
                return true;
            return false;
        }

        public override bool CheckShow()
        {
            if (Module<ScenarioModule>.Self.CurrentScenarioName == "VoxelDungeon"
                || Module<ScenarioModule>.Self.CurrentScenarioName == "VoxelDungeon2")
                return true;
            return false;
        }
    }
}

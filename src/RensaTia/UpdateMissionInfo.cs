/*
 * Immediate action that adds a target to a mission in the running list. It reads the mission ID,
 * title, target ID, description, type, a requested-target string and an NPC ID from its
 * parameters. It then checks that the mission is running and hands everything to the mission
 * manager, whose result decides success.
 */
using MiraFen;
using Cyrivan.Missions;
using UnityEngine;

namespace RensaTia
{
    public class UpdateMissionInfo : ActionImmediate
    {
        public UpdateMissionInfo()
        {
        }

        protected override bool Exec()
        {
            int missionId = (int)CCType.GetMissionId(mInfo, mTrigger).Value;
            int title = (int)Util.GetVarRefOrValue(mInfo, "title", VarValue.EType.Int, mTrigger).Value;
            int targetId = (int)Util.GetVarRefOrValue(mInfo, "targetId", VarValue.EType.Int, mTrigger).Value;
            int desc = (int)Util.GetVarRefOrValue(mInfo, "desc", VarValue.EType.Int, mTrigger).Value;
            int type = (int)Util.GetVarRefOrValue(mInfo, "type", VarValue.EType.Int, mTrigger).Value;
            string reqTarget = (string)Util.GetVarRefOrValue(mInfo, "reqTarget", VarValue.EType.String, mTrigger).Value;
            int npcID = (int)CCType.GetNpcId(mInfo, mTrigger).Value;

            // Only running missions are searched, matched on InstanceID, so a mission that is
            // completed or was never accepted yields null.
            Mission mission = MissionManager.GetInstance.GetMissionRunning().Find(it => it.InstanceID == missionId);
            if (mission == null)
            {
                MiraFen.Debug.LogWarning("更新任务" + missionId + "信息错误！可能该任务已完成或者并未接受!");
                // When there is no running match, a warning is logged and the action fails before
                // any target is added.
                return false;
            }
            UnityEngine.Debug.Log(string.Format("UpdateMissionInfo: {0},{1},{2},{3},{4},{5},{6}", missionId, targetId, title, desc, type ,reqTarget,npcID) );
            // The arguments go in a different order from the reads: type comes before title and
            // desc.
            return MissionManager.GetInstance.AddMissionTarget(missionId, targetId, type, title, desc, reqTarget, npcID);
        }
    }
}

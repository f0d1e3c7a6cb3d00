/*
 * Relays mission target state changes from the mission manager to scripts. The proxy emits mission
 * id, target id and new state in that order. The Event passes only when all three equal the
 * trigger's mission, targetId and state values; none of them is a wildcard.
 */
using MiraFen;
using Cyrivan.Missions;

namespace RensaTia
{
    // 任务
    [EventProxy("Mission_Target_State_Change")]
    public class OnMissionTargettStateChangedProxy : EventProxy
    {
        public OnMissionTargettStateChangedProxy()
        {

        }

        public override bool Subscribe()
        {
            MissionManager.GetInstance.OnMissionTargetStateChanged += OnStateChanged;
            return true;
        }

        void OnStateChanged(int misisonId ,int targetId,int state)
        {
            Emit(misisonId, targetId, state);
        }

        public override void Unsubscribe()
        {
            MissionManager.GetInstance.OnMissionTargetStateChanged -= OnStateChanged;
        }
    }

    // 任务
    [Event("Mission_Target_State_Change")]
    public class OnMissionTargetStateChanged : Event
    {
        public OnMissionTargetStateChanged()
        {

        }

        public override bool Filter(params object[] param)
        {
            int missionId = CCType.GetMissionId(mInfo, mTrigger).GetInt();
            int targetId = Util.GetVarRefOrValue(mInfo, "targetId", VarValue.EType.Int, mTrigger).GetInt();
            int state = Util.GetVarRefOrValue(mInfo, "state", VarValue.EType.Int, mTrigger).GetInt();

            // For example, mission 12, target 3 and state 2 match only an emit of (12, 3, 2); (12,
            // 3, 1) fails.
            return (int)param[0] == missionId && (int)param[1] == targetId && (int)param[2] == state;
        }
    }

}

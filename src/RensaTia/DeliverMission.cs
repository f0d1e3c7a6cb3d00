using MiraFen;
using Cyrivan.Missions;
using Cyrivan.ModuleNs;

namespace RensaTia
{
    /// <summary>
    /// Offers a mission: the first time, its definition (the villager who gives it, its name and
    /// description texts) is made known to the mission manager; then it is delivered, with no time
    /// limits.
    /// </summary>
    public class DeliverMission : ActionImmediate
    {
        public DeliverMission()
        {
        }

        protected override bool Exec()
        {
            int missionId = CCType.GetMissionId(mInfo, mTrigger).GetInt();
            MissionManager missions = Module<MissionManager>.Self;
            if (missions.GetmissionBaseInfo(missionId) == null)
            {
                MissionBaseInfo mbi = new MissionBaseInfo();
                mbi.InstanceID = missionId;
                mbi.MissionNO = missionId;
                mbi.MissionNameId = Util.GetVarRefOrValue(mInfo, "title", VarValue.EType.Int, mTrigger).GetInt();
                mbi.MissionDescribeId = Util.GetVarRefOrValue(mInfo, "desc", VarValue.EType.Int, mTrigger).GetInt();
                mbi.ReceiveNpc = CCType.GetNpcId(mInfo, mTrigger).GetInt();
                missions.AddMissionBaseInfo(mbi);
            }
            missions.DeliverMultiContentMission(missionId, 1, (int)MissionTimeLimitMode.None, string.Empty, (int)MissionTimeLimitMode.None, string.Empty);
            return true;
        }
    }
}

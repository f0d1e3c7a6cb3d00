using MiraFen;
using Cyrivan.Missions;
using Cyrivan.ModuleNs;

namespace RensaTia
{
    /// <summary>
    /// Ends a running mission as accomplished and pays its rewards.
    /// </summary>
    public class SubmitMission : ActionImmediate
    {
        public SubmitMission()
        {
        }

        protected override bool Exec()
        {
            return Module<MissionManager>.Self.SubmitMission(CCType.GetMissionId(mInfo, mTrigger).GetInt());
        }
    }
}

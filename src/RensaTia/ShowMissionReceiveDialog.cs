using MiraFen;
using Cyrivan.Missions;
using Cyrivan.ModuleNs;

namespace RensaTia
{
    /// <summary>
    /// Offers a delivered mission to the player: with showDialog its offer page (typeId, the
    /// page's kind), whose choice starts it; without, it starts at once.
    /// </summary>
    public class ShowMissionReceiveDialog : ActionImmediate
    {
        public ShowMissionReceiveDialog()
        {
        }

        protected override bool Exec()
        {
            int missionId = CCType.GetMissionId(mInfo, mTrigger).GetInt();
            int typeId = Util.GetVarRefOrValue(mInfo, "typeId", VarValue.EType.Int, mTrigger).GetInt();
            bool showDialog = Util.GetVarRefOrValue(mInfo, "showDialog", VarValue.EType.Bool, mTrigger).GetBool();
            return Module<MissionManager>.Self.ShowMissionReceiveDialog(missionId, typeId, showDialog);
        }
    }
}

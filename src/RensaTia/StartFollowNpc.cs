using MiraFen;
using Cyrivan.Missions;
using Cyrivan.ModuleNs;

namespace RensaTia
{
    /// <summary>
    /// A villager leads the player to a place (pos, sceneName) with the move mode, walking while
    /// he is within radius1, calling him closer out to radius2 and offering to bring him back past
    /// it; radius0 starts the walk again.
    /// </summary>
    public class StartFollowNpc : ActionImmediate
    {
        public StartFollowNpc()
        {
        }

        protected override bool Exec()
        {
            Cyrivan.ActorNs.Actor npc = StoryHelper.GetActor(CCType.GetNpcId(mInfo, mTrigger).GetInt());
            if (npc == null)
            {
                return false;
            }
            UnityEngine.Vector3 pos = (UnityEngine.Vector3)CCType.GetPosition(mInfo, mTrigger).Value;
            string sceneName = Util.GetVarRefOrValue(mInfo, "sceneName", VarValue.EType.String, mTrigger).GetString();
            int moveMode = Util.GetVarRefOrValue(mInfo, "moveMode", VarValue.EType.Int, mTrigger).GetInt();
            float radius0 = (float)Util.GetVarRefOrValue(mInfo, "radius0", VarValue.EType.Float, mTrigger).Value;
            float radius1 = (float)Util.GetVarRefOrValue(mInfo, "radius1", VarValue.EType.Float, mTrigger).Value;
            float radius2 = (float)Util.GetVarRefOrValue(mInfo, "radius2", VarValue.EType.Float, mTrigger).Value;
            Module<FollowNpcManager>.Self.StartFollowNpc(npc, pos, sceneName, moveMode, radius0, radius1, radius2);
            return true;
        }
    }
}

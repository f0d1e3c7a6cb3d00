/*
 * Immediate action that looks up an actor by an ID read from the action's parameters and destroys
 * it through the actor manager module.
 */
using MiraFen;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;

namespace RensaTia
{
    public class DeleteNPC : ActionImmediate
    {
        public DeleteNPC()
        {
        }

        protected override bool Exec()
        {
            int nid = (int)CCType.GetID(mInfo, mTrigger).Value;
            Actor npc = StoryHelper.GetActor(nid);
            // If no actor has that ID, an error is logged and the action reports failure.
            if (npc == null)
            {
                Debug.LogError("删除NPC “" + nid + "” 错误！因为他本来就不存在。");
                return false;
            }
            else
            {
                Module<ActorMgr>.Self.Destroy(npc);
                return true;
            }
        }
    }
}

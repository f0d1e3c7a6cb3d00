/*
 * Immediate action that moves an actor to a position read from the action's parameters by setting
 * its game position.
 */
using MiraFen;
using Cyrivan;
using Cyrivan.ActorNs;

namespace RensaTia
{
    public class MoveNPC : ActionImmediate
    {
        public MoveNPC()
        {
        }

        protected override bool Exec()
        {
            int nid = (int)CCType.GetID(mInfo, mTrigger).Value;
            // Both parameters are read before the lookup, so the position is resolved even when no
            // actor matches.
            UnityEngine.Vector3 vec3 = (UnityEngine.Vector3)CCType.GetPosition(mInfo, mTrigger).Value;

            Actor npc = StoryHelper.GetActor(nid);
            // An unknown actor makes the action fail without logging anything.
            if (npc == null)
            {
                return false;
            }
            else
            {
                npc.gamePos = vec3;
                return true;
            }
        }
    }
}

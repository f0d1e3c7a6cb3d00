/*
 * Turns actor interactions reported by the area trigger manager into script events. The proxy
 * hooks OnActorInteract and re-emits the npc id, area id and interact type in that order. The
 * Event's Filter reads the trigger's npc, "id" and "enter" values and compares them by position
 * with those three emitted values.
 */
using MiraFen;
using Cyrivan;
using Cyrivan.ModuleNs;
using Cyrivan.Missions;

namespace RensaTia
{
    /// <summary>
    /// npc进入区域
    /// </summary>
    
    [EventProxyAttribute("AreaTrigger_Interact")]
    public class AreaTriggerInteractProxy : EventProxy
    {
        public AreaTriggerInteractProxy()
        {

        }

        public override bool Subscribe()
        {
            Module<AreaTriggerManager>.Self.OnActorInteract += AreaTriggerHandler;
            return true;
        }

        void AreaTriggerHandler(int npcId, int id, InteractType type)
        {
            Emit(npcId, id, type);
        }

        public override void Unsubscribe()
        {
            Module<AreaTriggerManager>.Self.OnActorInteract -= AreaTriggerHandler;
        }

    }

   	[EventAttribute("AreaTrigger_Interact")]
	public class AreaTriggerInteract : Event
	{
		public AreaTriggerInteract()
		{

		}

		public override bool Filter(params object[] param)
        {
            int npcId = CCType.GetNpcId(mInfo, mTrigger).GetInt();

            int needId = Util.GetVarRefOrValue(mInfo, "id", VarValue.EType.Int, mTrigger).GetInt();
            int enter = Util.GetVarRefOrValue(mInfo, "enter", VarValue.EType.Int, mTrigger).GetInt();

            // The self-ID sentinel is swapped for the player actor's id at filter time, so a
            // trigger can target the player without knowing its id.
            if (npcId == (int)ECCsID.selfID)
            {
                npcId = Module<Player>.Self.actor.id;
            }
            
            // A negative npc id skips the actor check, so an interaction by any actor can match;
            // the area id and interact type must still both equal the configured values.
            if (npcId >= 0 && (int)param[0] != npcId)
            {
                return false;
            }
            if ((int)param[1] == needId && (int)param[2] == enter)
            {
                return true;
            }
            

            return false;
        }

	}
}

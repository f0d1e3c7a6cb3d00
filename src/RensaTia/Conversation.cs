/*
 * Bridges conversation manager notifications into script events. Every proxy here attaches to the
 * same Eventor delegate and forwards only one Args.EType (Begin, End, Next, Choice or EndChoice).
 * Each emits actorId, then a base or segment id where the type has one, then curCId, curMissionId
 * and, for choices, SelectIndex, in that order. The paired Event's Filter reads the trigger's npc,
 * id, cId, missionId and selectIndex and compares them by position with the emitted array. A
 * negative cId, missionId or selectIndex matches any value. Subscribe and Unsubscribe pass the
 * same handler, so the -= removes what += added.
 */
using MiraFen;
using Cyrivan;
using Cyrivan.ModuleNs;
using Cyrivan.Conversations;


namespace RensaTia
{

	[EventProxyAttribute("Conversation_Begin")]
	public class EConversationBeginProxy : EventProxy
	{
		public EConversationBeginProxy()
		{

		}

		public override bool Subscribe()
		{
			// Each subscribed proxy adds its own handler to the shared Eventor, so every
			// conversation notification reaches all of them and each discards the types it does
			// not handle.
			Cyrivan.ModuleNs.Module<ConversationManager>.Self.Eventor += ConversationEventHandler;
			return true;
		}

	    void ConversationEventHandler(ConversationManager.Args args)
		{
			if (args.type == ConversationManager.Args.EType.Begin)
			{
                // The emit order fixes the layout Filter reads: [0] actor id, [1] conversation id,
                // [2] mission id.
                Emit(args.actorId, args.curCId, args.curMissionId); 
			}
		}

        public override void Unsubscribe()
		{
            Cyrivan.ModuleNs.Module<ConversationManager>.Self.Eventor -= ConversationEventHandler;
		}

	}

	[EventAttribute("Conversation_Begin")]
	public class EConversationBegin : Event
	{
		public EConversationBegin()
		{

		}

		public override bool Filter(params object[] param)
		{
            // This log runs for every Begin notification, before the npc check, so unmatched
            // conversations are printed too.
            Debug.Log("<color=red>===========Begin Conversation[Event] NPCID:" + (int)param[0] + "===========</color>");
            // There is no self-ID substitution here, unlike the choice filters, so the configured
            // npc id must equal the emitted actor id exactly.
            int npcId = CCType.GetNpcId(mInfo, mTrigger).GetInt();
            if (npcId == (int)param[0])
            {
                int cid = Util.GetVarRefOrValue(mInfo, "cId", VarValue.EType.Int, mTrigger).GetInt();
                // A negative cId means any conversation. For example, cId -1 passes whatever
                // param[1] holds, while cId 5 passes only when param[1] is 5.
                if (cid >= 0 && cid != (int)param[1])
                {
                    return false;
                }
                int missionId = CCType.GetMissionId(mInfo, mTrigger).GetInt();
                if (missionId >= 0 && missionId != (int)param[2])
                {
                    return false;
                }
                return true;
            }
            return false;
		}
	}


	[EventProxyAttribute("Conversation_End")]
	public class EConversationEndProxy : EventProxy
	{
		public EConversationEndProxy()
		{

		}

		public override bool Subscribe()
		{
            Cyrivan.ModuleNs.Module<ConversationManager>.Self.Eventor += ConversationEventHandler;
			return true;
		}

		void ConversationEventHandler(ConversationManager.Args args)
		{
            if (args.type == ConversationManager.Args.EType.End)
			{
                Emit(args.actorId, args.curCId, args.curMissionId);
			}
		}

        public override void Unsubscribe()
		{
            Cyrivan.ModuleNs.Module<ConversationManager>.Self.Eventor -= ConversationEventHandler;
		}

	}

	[EventAttribute("Conversation_End")]
	public class EConversationEnd : Event
	{
		public EConversationEnd()
		{

		}

		public override bool Filter(params object[] param)
		{
			// The matching is the same as in the Begin filter, applied to End notifications.
			if (CCType.GetNpcId(mInfo, mTrigger).GetInt() == (int)param[0])
			{
                int cid = Util.GetVarRefOrValue(mInfo, "cId", VarValue.EType.Int, mTrigger).GetInt();
                if (cid >= 0 && cid != (int)param[1])
                {
                    return false;
                }
                int missionId = CCType.GetMissionId(mInfo, mTrigger).GetInt();
                if (missionId >= 0 && missionId != (int)param[2])
                {
                    return false;
                }
                return true;
            }
			return false;
		}
		
	}


	[EventProxyAttribute("ConversationEndBase")]
    public class EConversationEndBaseProxy : EventProxy
	{
        public EConversationEndBaseProxy()
		{

		}

		public override bool Subscribe()
		{
            Cyrivan.ModuleNs.Module<ConversationManager>.Self.Eventor += ConversationEventHandler;
			return true;
		}

		void ConversationEventHandler(ConversationManager.Args args)
		{
            // Next notifications are forwarded with baseId in slot 1. The segment proxy listens to
            // the same Next type, so one Next notification can fire both events.
            if (args.type == ConversationManager.Args.EType.Next)
			{
                Emit(args.actorId, args.baseId, args.curCId, args.curMissionId);
			}
		}

        public override void Unsubscribe()
		{
            Cyrivan.ModuleNs.Module<ConversationManager>.Self.Eventor -= ConversationEventHandler;
		}

	}

	[EventAttribute("ConversationEndBase")]
	public class EConversationEndBase : Event
	{
		public EConversationEndBase()
		{

		}

		public override bool Filter(params object[] param)
		{
            int npcId = CCType.GetNpcId(mInfo, mTrigger).GetInt();
            int baseId = Util.GetVarRefOrValue(mInfo, "id", VarValue.EType.Int, mTrigger).GetInt();
            // The npc and "id" values must both match exactly; unlike cId and missionId, they have
            // no wildcard.
            if (npcId == (int)param[0] && baseId == (int)param[1])
            {
                int cid = Util.GetVarRefOrValue(mInfo, "cId", VarValue.EType.Int, mTrigger).GetInt();
                if (cid >= 0 && cid != (int)param[2])
                {
                    return false;
                }
                int missionId = CCType.GetMissionId(mInfo, mTrigger).GetInt();
                if (missionId >= 0 && missionId != (int)param[3])
                {
                    return false;
                }
                return true;
            }
            return false;
		}
	}


    [EventProxyAttribute("ConversationEndSegment")]
    public class EConversationEndSegmentProxy : EventProxy
    {
        public EConversationEndSegmentProxy()
        {

        }

        public override bool Subscribe()
        {
            Cyrivan.ModuleNs.Module<ConversationManager>.Self.Eventor += ConversationEventHandler;
            return true;
        }

        void ConversationEventHandler(ConversationManager.Args args)
        {
            // This handles the same Next type as the base proxy but emits segmentId in slot 1
            // instead of baseId.
            if (args.type == ConversationManager.Args.EType.Next)
            {
                Emit(args.actorId, args.segmentId, args.curCId, args.curMissionId);
            }
        }

        public override void Unsubscribe()
        {
            Cyrivan.ModuleNs.Module<ConversationManager>.Self.Eventor -= ConversationEventHandler;
        }

    }

    [EventAttribute("ConversationEndSegment")]
    public class EConversationEndSegment : Event
    {
        public EConversationEndSegment()
        {

        }

        public override bool Filter(params object[] param)
        {
            int npcId = CCType.GetNpcId(mInfo, mTrigger).GetInt();
            // Here the "id" value is compared with the segment id in slot 1, not with a base id.
            int baseId = Util.GetVarRefOrValue(mInfo, "id", VarValue.EType.Int, mTrigger).GetInt();
            if (npcId == (int)param[0] && baseId == (int)param[1])
            {
                int cid = Util.GetVarRefOrValue(mInfo, "cId", VarValue.EType.Int, mTrigger).GetInt();
                if (cid >= 0 && cid != (int)param[2])
                {
                    return false;
                }
                int missionId = CCType.GetMissionId(mInfo, mTrigger).GetInt();
                if (missionId >= 0 && missionId != (int)param[3])
                {
                    return false;
                }
                return true;
            }
            return false;
        }
    }


    [EventProxyAttribute("Choice_Made")]
    public class EChoiceMadeProxy : EventProxy
    {
        public EChoiceMadeProxy()
        {

        }

        public override bool Subscribe()
        {
            Cyrivan.ModuleNs.Module<ConversationManager>.Self.Eventor += ConversationEventHandler;
            return true;
        }

        void ConversationEventHandler(ConversationManager.Args args)
        {
            if (args.type == ConversationManager.Args.EType.Choice)
            {
                // Five values are emitted: actor, segment, conversation, mission, then the chosen
                // index in slot 4.
                Emit(args.actorId, args.segmentId, args.curCId, args.curMissionId, args.SelectIndex);
            }
        }

        public override void Unsubscribe()
        {
            Cyrivan.ModuleNs.Module<ConversationManager>.Self.Eventor -= ConversationEventHandler;
        }
    }

    [EventAttribute("Choice_Made")]
    public class EChoiceMade : Event
    {
        public EChoiceMade()
        {

        }

        public override bool Filter(params object[] param)
        {
            int npcId = CCType.GetNpcId(mInfo, mTrigger).GetInt();
            int baseId = Util.GetVarRefOrValue(mInfo, "id", VarValue.EType.Int, mTrigger).GetInt();

            // The self-ID sentinel is resolved to the current player actor's id before the
            // comparison, so scripts can name the player without a fixed id.
            if (npcId == (int)ECCsID.selfID)
            {
                npcId = Module<Player>.Self.actor.id;
            }

            if (npcId == (int)param[0] && baseId == (int)param[1])
            {
                int cid = Util.GetVarRefOrValue(mInfo, "cId", VarValue.EType.Int, mTrigger).GetInt();
                if (cid >= 0 && cid != (int)param[2])
                {
                    return false;
                }
                int missionId = CCType.GetMissionId(mInfo, mTrigger).GetInt();
                if (missionId >= 0 && missionId != (int)param[3])
                {
                    return false;
                }
                int selectIndex = Util.GetVarRefOrValue(mInfo, "selectIndex", VarValue.EType.Int, mTrigger).GetInt();
                // A negative selectIndex accepts any choice. Otherwise the chosen index in
                // param[4] must equal it; for example, selectIndex 1 rejects an emitted 0.
                if (selectIndex >= 0 && selectIndex != (int)param[4])
                {
                    return false;
                }
                return true;
            }
            return false;
        }

    }


    [EventProxyAttribute("EndChoice_Made")]
    public class EEndChoiceMadeProxy : EventProxy
    {
        public EEndChoiceMadeProxy()
        {

        }

        public override bool Subscribe()
        {
            Cyrivan.ModuleNs.Module<ConversationManager>.Self.Eventor += ConversationEventHandler;
            return true;
        }

        void ConversationEventHandler(ConversationManager.Args args)
        {
            // The payload layout matches Choice_Made, but only EndChoice notifications are
            // forwarded.
            if (args.type == ConversationManager.Args.EType.EndChoice)
            {
                Emit(args.actorId, args.segmentId, args.curCId, args.curMissionId, args.SelectIndex);
            }
        }

        public override void Unsubscribe()
        {
            Cyrivan.ModuleNs.Module<ConversationManager>.Self.Eventor -= ConversationEventHandler;
        }
    }

    [EventAttribute("EndChoice_Made")]
    public class EEndChoiceMade : Event
    {
        public EEndChoiceMade()
        {

        }

        /// <summary>
        /// The checks are identical to EChoiceMade's filter, including the self-ID substitution,
        /// applied to the EndChoice payload.
        /// </summary>
        public override bool Filter(params object[] param)
        {
            int npcId = CCType.GetNpcId(mInfo, mTrigger).GetInt();
            int baseId = Util.GetVarRefOrValue(mInfo, "id", VarValue.EType.Int, mTrigger).GetInt();

            if (npcId == (int)ECCsID.selfID)
            {
                npcId = Module<Player>.Self.actor.id;
            }

            if (npcId == (int)param[0] && baseId == (int)param[1])
            {
                int cid = Util.GetVarRefOrValue(mInfo, "cId", VarValue.EType.Int, mTrigger).GetInt();
                if (cid >= 0 && cid != (int)param[2])
                {
                    return false;
                }
                int missionId = CCType.GetMissionId(mInfo, mTrigger).GetInt();
                if (missionId >= 0 && missionId != (int)param[3])
                {
                    return false;
                }
                int selectIndex = Util.GetVarRefOrValue(mInfo, "selectIndex", VarValue.EType.Int, mTrigger).GetInt();
                if (selectIndex >= 0 && selectIndex != (int)param[4])
                {
                    return false;
                }
                return true;
            }
            return false;
        }
    }

}

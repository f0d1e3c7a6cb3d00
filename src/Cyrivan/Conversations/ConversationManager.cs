/*
 * Runs NPC conversations. Talk2Npc chooses what to play, in this order: a pending cached dialog, a
 * main-mission start talk, a first talk, or a menu of interaction choices. ShowDialog renders the
 * current DialogOne entry through MessageManager, and ClickNext and SelectNext advance it until
 * DialogEnd tears the state down. Shared fields hold the live conversation: currentDialogOne,
 * currentSegBase, curActor, startTalkActor and currentDialogType, where None means idle. Dialogs
 * requested while busy wait in cache lists that Update drains, and per-NPC one-shot talks, stacked
 * caches and mission marks survive saves through Serialize and Deserialize. Progress is reported
 * to listeners through the Eventor callback.
 */
using System;
using System.IO;
using LinqTools;
using UnityEngine;
using System.Reflection;
using System.Collections.Generic;
using Cyrivan.Operate;
using MiraFen;
using RensaTia;
using Cyrivan.EngagementsNs;
using Cyrivan.EngagementsNs.GameNs;
using Cyrivan.ModuleNs;
using Cyrivan.StoreNs;
using Cyrivan.PKSystemNs;
using Cyrivan.PlayerAbilityNs;
using Cyrivan.NotebookSystem;
using Cyrivan.NpcInstanceNs;
using Cyrivan.FavorSystemNs;
using Cyrivan.CameraSystemNs;
using Cyrivan.NminiGamesNs;
using Cyrivan.UISystemNs;
using Cyrivan.EG;
using Cyrivan.MG;
using Cyrivan.Festival.SnowBallFight;
using Cyrivan.ActorNs;
using Cyrivan.MessageSystem;
using Cyrivan.VoiceNs;
using Cyrivan.NpcRepositoryNs;
using Cyrivan.ItemSystem;
using Cyrivan.ArchiveNs;
using Cyrivan.Missions;
using Cyrivan;
using Debug = UnityEngine.Debug;
using InteractType = Cyrivan.NpcRepositoryNs.InteractType;

namespace Cyrivan.Conversations
{
    /// <summary>
    /// Kind of conversation in progress, held in currentDialogType. None means no conversation is
    /// running; DialogEnd picks its teardown branch and ReplaceContent picks its text replacer from
    /// this value.
    /// </summary>
    public enum ConvDialogType
    {
        None,
        MissionStart,
        MissionSubmit,
        Free,
        Leave,
        Store,
        Engagement,
        GiveGift,
        PK,
        Research,
        ResetAbility,
        Gobang,
        CaiQuan,
        MessageTalk,
        SynthesisUpgrade,
        Specified,
        EngagementStart,
        EngagementEnd,
        Play,
        PlayeStart,
        PlayEnd,
        Confession,
        Marriage,
        Divorce,
        SnowBallFight,
        BreakUp,
        Fetch
    }

    /// <summary>
    /// Lists MissionManager, SleepModule, TimeManager and VoiceModule as required modules; OnLoad
    /// subscribes to events on the first two and Talk2Npc reads mission state.
    /// </summary>
    [Cyrivan.ModuleNs.ModuleRequire(typeof(Cyrivan.Missions.MissionManager), typeof(SleepModule), typeof(TimeManager), typeof(VoiceModule))]
    public class ConversationManager : Cyrivan.ArchiveNs.ArchivableUpdatableModule<ConversationManager>
    {
        /// <summary>
        /// Version read from the head of the save data by Deserialize; records older than the value
        /// Serialize writes have no mission-mark section.
        /// </summary>
        public int recordVersion;

		/// <summary>
		/// Single progress callback. Every raise is guarded by a null check and gets a fresh Args
		/// snapshot of the ids at that moment.
		/// </summary>
		public Action<Args> Eventor;

        /// <summary>
        /// Snapshot handed to Eventor. Fields the raiser does not set stay 0, while the manager's
        /// properties fill missing ids with -1.
        /// </summary>
        public class Args
        {
            /// <summary>
            /// Begin comes from StartConversation. Next and Choice come from NextEvent or
            /// TransClickNext. The BeforeClear pair comes from DialogEnd before its type-specific
            /// action, and End and EndChoice come after the state is cleared. Choice variants are
            /// raised only when the current or ending segment base is a choice.
            /// </summary>
            public enum EType
            {
                Talk2Npc,
                Begin,
                Next,
                Choice,
                End,
                EndChoice,
                EndBeforeClear,
                EndChoiceBeforeClear,
                Max
            }

            public EType type;
            public int actorId;
            public int baseId;
            public int segmentId;
            public int segBaseIndex;
            public int talkId;
            /// <summary>
            /// Index the player picked; filled only on Choice and the two EndChoice variants.
            /// </summary>
            public int SelectIndex;

            public int curCId;
            public int curMissionId;
        }

        /// <summary>
        /// Actor the conversation was opened with. ShowTrans and ShowBase default the speaker to
        /// it, and GetSpeakerOrSpeakTo resolves segment roles against it.
        /// </summary>
        public Actor startTalkActor;

        /// <summary>
        /// Dialog being played. Its CurrentData decides which Show method runs and which click
        /// handler ClickNext uses, and HasNext and Next drive DialogTurnNext. Clear does not reset
        /// it.
        /// </summary>
        public DialogOne currentDialogOne;
        public ConvTalk currentTalk;
        public ConvSegment currentSeg;
        public ConvSegmentBase currentSegBase;
        public Actor curActor;
        public Actor curSpeakToActor;
        /// <summary>
        /// Choices parallel to the button labels shown in the UI. SelectNext indexes into it with
        /// the clicked button index, so labels and choices must be appended in the same order.
        /// </summary>
        public List<ConvBChoice> currentChoice;
        /// <summary>
        /// Id of the mission, store or NPC attached to the last selected choice. DialogEnd reads it
        /// for MissionSubmit and Store, so it must still hold that id when the talk ends.
        /// </summary>
        public int relatedId;
        /// <summary>
        /// Set by StopConversation, or by NextEvent when no segment base exists. Click handlers
        /// check it right after raising Next, so a listener that stops the talk keeps the dialog
        /// from advancing.
        /// </summary>
        public bool wasInterupted;

        /// <summary>
        /// One-shot dialog unit strings per NPC, filled after a successful mission submit.
        /// GetFirstTalk and GetFreeTalk consume and remove the first entry that matches the NPC;
        /// the list is saved with the archive.
        /// </summary>
        public List<NpcTalkStack> npcTalkOnceStack = new List<NpcTalkStack>();
        /// <summary>
        /// Pairs an NPC id with a dialog unit string; written as an int followed by a
        /// length-prefixed string.
        /// </summary>
        public class NpcTalkStack
        {
            public int npcId;
            public string dialogUnitStr;

            public NpcTalkStack() { }

            public NpcTalkStack(int npcId, string dialogUnitStr)
            {
                this.npcId = npcId;
                this.dialogUnitStr = dialogUnitStr;
            }

            public void Serialize(BinaryWriter w)
            {
                w.Write(npcId);
                w.Write(dialogUnitStr);
            }

            /// <summary>
            /// Reads the fields in the order Serialize writes them; the version argument is not
            /// consulted.
            /// </summary>
            public void Deserialize(BinaryReader r, int version)
            {
                npcId = r.ReadInt32();
                dialogUnitStr = r.ReadString();
            }
        }

        /// <summary>
        /// ClearToStack fills it with later-cached dialogs that were not played.
        /// ShowCacheConversation plays one entry per talk and drops the key once its list is empty.
        /// </summary>
        public Dictionary<int, List<ConversationCache>> stackedCachedConversation = new Dictionary<int, List<ConversationCache>>();// Npc id and the conversation 
        public List<ChoiceMissionMark> npcChoiceMissionMark = new List<ChoiceMissionMark>();// NPC marks about missions

        /// <summary>
        /// Conversations requested while another was running. Talk2Npc plays them before anything
        /// else, and Update starts them once currentDialogType is None again. Not saved.
        /// </summary>
        public List<ConversationCache> cachedConversation = new List<ConversationCache>();
        /// <summary>
        /// Second-priority queue, used only when cachedConversation is empty. When Talk2Npc plays
        /// from it, the entries left over move to a per-NPC stack; when Update plays from it, the
        /// leftovers are dropped.
        /// </summary>
        public List<ConversationCache> laterCachedConversation = new List<ConversationCache>();

        /// <summary>
        /// Deferred StartConversation call. The actor is kept as an id and resolved again through
        /// ActorMgr when played, and the dialog is saved as its string form and parsed back with
        /// DialogUnit.GetDialogOneFromUnitStr.
        /// </summary>
        public class ConversationCache
        {
            public DialogOne dOne;
            public int actorId;
            public int curCId;
            public int curMissionId;
            public Boolean needRotate;

            public ConversationCache() { }

            /// <summary>
            /// needRotate defaults to true here; -1 for curCId and curMissionId matches the value
            /// the properties use for no id.
            /// </summary>
            public ConversationCache(DialogOne dOne, int actorId, int curCId = -1, int curMissionId = -1)
            {
                this.dOne = dOne;
                this.actorId = actorId;
                this.needRotate = true;
                this.curCId = curCId;
                this.curMissionId = curMissionId;
            }

            public ConversationCache(DialogOne dOne, int actorId, bool needRotate, int curCId = -1, int curMissionId = -1)
            {
                this.dOne = dOne;
                this.actorId = actorId;
                this.needRotate = needRotate;
                this.curCId = curCId;
                this.curMissionId = curMissionId;
            }

            /// <summary>
            /// Field order must match Deserialize: dialog string, actor id, rotate flag,
            /// conversation id, mission id.
            /// </summary>
            public void Serialize(BinaryWriter w)
            {
                w.Write(dOne.ToStrData());
                w.Write(actorId);
                w.Write(needRotate);
                w.Write(curCId);
                w.Write(curMissionId);
            }

            public void Deserialize(BinaryReader r, int version)
            {
                dOne = DialogUnit.GetDialogOneFromUnitStr(r.ReadString(), null);
                actorId = r.ReadInt32();
                needRotate = r.ReadBoolean();
                curCId = r.ReadInt32();
                curMissionId = r.ReadInt32();
            }
        }

        /// <summary>
        /// Non-player actors touched by the current conversation. SetInvolvedListener turns them
        /// toward the speaker and EndNpcSpeakBehavior releases them; Clear replaces the list.
        /// </summary>
        public List<Actor> involvedNpc = new List<Actor>();

        /// <summary>
        /// Conversation id for the current dialog, -1 when none. ReplaceContent and SortCache
        /// branch on it, and SelectNext assigns fixed ids on the Research and ResetAbility paths.
        /// </summary>
        public int currentCId = -1;
        public int currentMissionId = -1;
        public List<Actor> curListeners = new List<Actor>();

        public ConvDialogType currentDialogType = ConvDialogType.None;
        /// <summary>
        /// When false, StartConversation does not turn the player toward the actor, and ShowTrans
        /// and ShowSegmentBase skip SetActorRotation.
        /// </summary>
        public bool needRotate = true;

        /// <summary>
        /// Id of the running message conversation. StopMesssageConversation ends the talk only when
        /// its argument equals this value.
        /// </summary>
        public int messageId = -1;

        /// <summary>
        /// Recreates the three saved collections empty; the unsaved cache lists keep their field
        /// initializers.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();
            npcTalkOnceStack = new List<NpcTalkStack>();
            stackedCachedConversation = new Dictionary<int, List<ConversationCache>>();
            npcChoiceMissionMark = new List<ChoiceMissionMark>();
        }

        /// <summary>
        /// Clear resets only the live conversation fields, not the queues or saved collections.
        /// </summary>
        protected override void OnTerminate()
        {
            base.OnTerminate();
            Clear();
        }

        /// <summary>
        /// Static tables loaded here are cleared in OnRelease, and the two event subscriptions made
        /// here are removed there, so the two methods must stay in step.
        /// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();
            FavorRelationshipData.LoadDataBase();
            ConvBase.LoadData();
            ConvSegment.LoadData();
            ConvTalk.LoadData();
            FreeTalk.LoadData();
            Cyrivan.ModuleNs.Module<MissionManager>.Self.OnSubmitMissionEvent += Conversation_OnSubmitMissionEvent;
            Cyrivan.ModuleNs.Module<SleepModule>.Self.PlayerWakeUpBeforeArchiveEvent += OnPlayerWakeUp;
        }

        /// <summary>
        /// The null checks skip unsubscribing when a source module instance is no longer available.
        /// </summary>
        protected override void OnRelease()
        {
            base.OnRelease();
            FavorRelationshipData.ClearData();
            ConvBase.ClearData();
            ConvSegment.ClearData();
            ConvTalk.ClearData();
            FreeTalk.ClearData();

            if (Cyrivan.ModuleNs.Module<MissionManager>.Self!=null)
                Cyrivan.ModuleNs.Module<MissionManager>.Self.OnSubmitMissionEvent -= Conversation_OnSubmitMissionEvent;
            if (Cyrivan.ModuleNs.Module<SleepModule>.Self!=null)
                Cyrivan.ModuleNs.Module<SleepModule>.Self.PlayerWakeUpBeforeArchiveEvent -= OnPlayerWakeUp;
        }

        /// <summary>
        /// Runs on each player wake-up event and regenerates the day's free talk; the null argument
        /// goes straight to FreeTalk.GenOneDayTalk.
        /// </summary>
        public void OnPlayerWakeUp()
        {
            // Free talk
            FreeTalk.GenOneDayTalk(null);
        }

        #region Property
        /// <summary>
        /// -1 when no starting actor is set; ShowTrans and ShowBase then use it as the speaker id.
        /// </summary>
        public int startTalkActorId
        {
            get { return startTalkActor != null ? startTalkActor.id : -1; }
        }

        /// <summary>
        /// Reads through currentDialogOne directly, so a dialog must be set; CurBaseId checks that
        /// first.
        /// </summary>
        public DialogIdData currentDialogData
        {
            get
            {
                return currentDialogOne.CurrentData;
            }
        }

        /// <summary>
        /// Returns an id only for a BaseId entry. For Segment, Talk or customized entries it
        /// returns -1 even though the entry carries an id.
        /// </summary>
        public int CurBaseId
        {
            get
            {
                if (currentDialogOne == null)
                    return -1;
                if (currentDialogData == null)
                    return -1;
                return currentDialogData.type == DialogIdType.BaseId ? currentDialogData.id : -1;
            }
        }

        /// <summary>
        /// These id properties read the live fields and give -1 for null. DialogEnd copies them
        /// before Clear resets the fields, so its events still carry them.
        /// </summary>
        public int CurTalkId
        {
            get { return currentTalk == null ? -1 : currentTalk.id; }
        }

        public int CurSegId
        {
            get { return currentSeg == null ? -1 : currentSeg.id; }
        }
        public int CurSegBaseIndex
        {
            get { return currentSegBase == null ? -1 : currentSegBase.index; }
        }
        public int ActorId
        {
            get { return curActor != null ? curActor.id : -1; }
        }

        public int curSpeakToActorId
        {
            get { return curSpeakToActor != null ? curSpeakToActor.id : -1; }
        }

        #endregion


        #region Enter Conversation

        /// <summary>
        /// this is where the talk begins
        /// </summary>
        /// <param name="actor"></param>
        public void Talk2Npc(Actor actor)
        {
            // Returns as soon as one source starts something. The order is cached conversations,
            // the first main mission for this NPC, a first talk when IsDebut is true, and
            // otherwise a greeting voice followed by the choice menu or a single free talk.
            curActor = actor;
            bool isDebut = Module<FavorManager>.Self.IsDebut(actor.id);

            if (Eventor != null)
            {
                // Raised even when a cached conversation takes over below. Only type and actorId
                // are filled.
                Eventor( new ConversationManager.Args{ type=ConversationManager.Args.EType.Talk2Npc, actorId=this.ActorId });
            }

            // 播放待播对话
            if (ShowCacheConversation())
                return;

            // Reset for a fresh talk; each branch that plays a dialog sets these again through
            // StartConversation.
            currentCId = -1;
            currentMissionId = -1;
            startTalkActor = actor;
            curSpeakToActor = Module<Player>.Self.actor;
            currentDialogType = ConvDialogType.Free;
            wasInterupted = false;

            // 从剧情对话,任务,自由对话这三种对话池中获取对话
            DialogOne dOne = null;
            // 任务开始对话
            Mission[] missions = MissionManager.GetInstance.GetActivedMissionByNPC(startTalkActor.id);
            // Only the first main mission returned is used. Non-main missions appear instead as
            // menu choices built by GetChoices.
            for (int i = 0; i < missions.Length; i++)
            {// 对话任务
                if (missions[i].IsMain)
                {
                    currentDialogType = ConvDialogType.MissionStart;
                    relatedId = missions[i].InstanceID;
                    dOne = MissionTalk.GetStartTalk(missions[i].InstanceID);
                    // The mission instance id is passed as curMissionId, so the Begin and End
                    // events of this talk carry it.
                    StartConversation(dOne, actor, true, -1, missions[i].InstanceID);
                    MissionManager.GetInstance.ClickNPCWithMission(actor.id, missions[i].InstanceID);
                    return;
                }
            }
            // 首次自由对话
            if (isDebut)
            {
                dOne = GetFirstTalk(actor.id);
                // A null first talk falls through to the choice menu without the greeting voice,
                // which only the non-debut branch plays.
                if (dOne != null)
                {
                    StartConversation(dOne, actor);
                    // The camera moves only when the talk is not with the player's own actor.
                    if (startTalkActor != Module<Player>.Self.actor)
                        CameraManager.Instance.TrySetFirstPosition(startTalkActor.transform);
                    //好感度表现
                    if (Module<FavorManager>.Self.CanExecuteFavorBehavior(ActorId, (int)FavorBehaviorEvent.Talk))
                        Module<FavorManager>.Self.ExecuteFavorBehavior(ActorId, (int)FavorBehaviorEvent.Talk);
                    return;
                }
            }
            else
            {
                SayVoice(ActorId,true);
            }
            // 玩家选择对话
            currentChoice = new List<ConvBChoice>();
            List<string> choiceList = new List<string>();
            // GetChoices needs startTalkActor and curActor, both assigned earlier in this method.
            GetChoices(currentChoice, choiceList);
            // A single choice is not shown as a menu: an NPC whose only option is talk goes
            // straight to free talk. With two or more choices, a Leave entry is appended last,
            // keeping labels and choices index-aligned.
            if (currentChoice.Count > 1)
            {
                choiceList.Add(TextMgr.GetStr(10));//结束对话
                ConvBChoice endChoice = new ConvBChoice();
                endChoice.choiceType = ChoiceType.Leave;
                currentChoice.Add(endChoice);
                curSpeakToActor = Module<Player>.Self.actor;
                curActor = startTalkActor;
                // SelectNext receives the index of the clicked menu button.
                Action<int> callBack = SelectNext;
                if (actor != null)
                {
                    SetPlayerTalkTo(curActor);
                    if (curSpeakToActor != null)
                        SetActorRotation(curActor, curSpeakToActor);
                }
                AddInvolveNpc(curActor);
                CameraManager.Instance.TrySetFirstPosition(startTalkActor.transform);
                // Show Buttons
                MessageManager.Instance.Dispatch("ShowCommunicateChoice", new object[] { choiceList, null, callBack, startTalkActor, currentChoice });
            }
            else
            {
                // 自由闲聊
                dOne = GetFreeTalk(actor.id);
                // dOne may be null here; StartConversation then raises Begin and ends at once
                // through DialogEnd(-1).
                StartConversation(dOne, actor);
                if (startTalkActor != Module<Player>.Self.actor)
                    CameraManager.Instance.TrySetFirstPosition(startTalkActor.transform);
                //好感度表现
                if (Module<FavorManager>.Self.CanExecuteFavorBehavior(ActorId, (int)FavorBehaviorEvent.Talk))
                    Module<FavorManager>.Self.ExecuteFavorBehavior(ActorId, (int)FavorBehaviorEvent.Talk);
            }
        }

        /// <summary>
        /// On a successful submit, each NPC instance is checked through
        /// FreeTalkMission.GetAccMissionDUnit, and each non-null unit is queued once for that NPC.
        /// Other results are ignored.
        /// </summary>
        public void Conversation_OnSubmitMissionEvent(int missionId, int result)
        {
            if (result == (int)smResult.SUCC)
            {
                List<int> npcList = Cyrivan.ModuleNs.Module<NpcRepository>.Self.NpcInstanceDatas.Select(it => it.id).ToList();
                foreach (int it in npcList)
                {
                    var dUnitStr = FreeTalkMission.GetAccMissionDUnit(missionId, it);
                    if (dUnitStr != null)
                    {
                        AddNpcTalkStack(it, dUnitStr);
                    }
                }
            }
        }

        /// <summary>
        /// Duplicates are allowed. Entries for one NPC are consumed in insertion order because Find
        /// returns the first match.
        /// </summary>
        public void AddNpcTalkStack(int npcId, string dUnitStr)
        {
            npcTalkOnceStack.Add(new NpcTalkStack(npcId, dUnitStr));
        }

        /// <summary>
        /// A queued one-shot entry for the NPC wins and is removed; otherwise FreeTalk's first
        /// dialog is used. Returns null when neither exists.
        /// </summary>
        public DialogOne GetFirstTalk(int actorId)
        {
            DialogOne dOne = null;

            // 与任务相关的DialogOne
            var dialogUnit = npcTalkOnceStack.Find(it => it.npcId == actorId);
            if (dialogUnit != null)
            {
                // The entry is removed even if it parses to null, in which case the FreeTalk
                // fallback below is used.
                dOne = DialogUnit.GetDialogOneFromUnitStr(dialogUnit.dialogUnitStr, null);
                npcTalkOnceStack.Remove(dialogUnit);
            }
            // 自由闲聊DialogOne
            if (dOne == null)
                dOne = FreeTalk.GetFirstDialog(actorId);

            return dOne;
        }

        /// <summary>
        /// Tries sources in order until one gives a dialog: a one-shot entry, running-mission talk,
        /// jealous talk (only when the NPC has the Jealous flag toward the player), area talk, then
        /// social talk. May return null.
        /// </summary>
        public DialogOne GetFreeTalk(int npcId)
        {
            DialogOne dOne = null;

            // 与任务相关的DialogOne
            var dialogUnit = npcTalkOnceStack.Find(it => it.npcId == npcId);
            if (dialogUnit != null)
            {
                dOne = DialogUnit.GetDialogOneFromUnitStr(dialogUnit.dialogUnitStr, null);
                npcTalkOnceStack.Remove(dialogUnit);
            }
            if (dOne != null)
                return dOne;

            // 进行任务中的特殊对话
            List<Mission> missions = MissionManager.GetInstance.GetMissionRunning();
            if (missions.Count > 0)
            {
                // All running mission instance ids are passed together with the NPC id.
                dOne = FreeTalk.GetRunningMissionTalk(missions.Select(it => it.InstanceID), npcId);
            }

            if (dOne == null && Module<NpcRelationModule>.Self.ContainsFlag(npcId, Module<Player>.Self.actor.id, NpcRelationModule.RelationMask.Jealous))
            {
                dOne = FreeTalk.GetJealousTalk(npcId);
            }
            if (dOne == null)
            {
                dOne = FreeTalk.GetAreaTalk(npcId);
            }
            if (dOne == null)
            {
                dOne = FreeTalk.GetSocialTalk(npcId);
            }

            return dOne;
        }

        // 播放之前没有说完的剧/ 除开自由的对话
        private bool ShowCacheConversation()
        {
            // Plays at most one queued entry. Example: the later queue holds A, B and C, and the
            // current actor id is 5 after A starts. A plays, and B and C move to the stack under
            // key 5. The next two talks to actor 5 then play B, then C.
            if (cachedConversation.Count > 0)
            {
                SortCache();
                StartCacheConversation(cachedConversation);
                return true;
            }
            else if (laterCachedConversation.Count > 0)
            {
                SortLaterCache();
                StartCacheConversation(laterCachedConversation);
                ClearToStack(ActorId, laterCachedConversation);
                return true;
            }
            else if (stackedCachedConversation.ContainsKey(ActorId))
            {
                // Empty lists are removed here, and false is returned so the normal talk goes
                // ahead.
                if (stackedCachedConversation[ActorId].Count == 0)
                {
                    stackedCachedConversation.Remove(ActorId);
                }
                else
                {
                    StartCacheConversation(stackedCachedConversation[ActorId]);
                    if (stackedCachedConversation[ActorId].Count == 0)
                        stackedCachedConversation.Remove(ActorId);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Shows the dialog first and then raises Begin, so Begin already carries the base, talk
        /// and segment ids of the first entry. With a null dialog, Begin is still raised and
        /// DialogEnd(-1) closes at once, using whatever currentDialogType the caller set.
        /// </summary>
        private void StartConversation(DialogOne dOne, Actor actor, bool needRotate = true, int curCId = -1, int curMissionId = -1)
        {
            this.currentCId = curCId;
            this.currentMissionId = curMissionId;
            startTalkActor = actor;
            curActor = startTalkActor;
            this.needRotate = needRotate;
            wasInterupted = false;
            // The player turns toward the actor only when rotation is wanted; SetPlayerTalkTo also
            // ignores the player's own actor.
            if (actor != null && needRotate)
                SetPlayerTalkTo(curActor);
            if (dOne != null)
            {
                ShowDialog(dOne);

				if (Eventor != null)
                {
					Eventor( new ConversationManager.Args{ type=ConversationManager.Args.EType.Begin,
						 curCId = this.currentCId, curMissionId = this.currentMissionId,
						actorId=this.ActorId, baseId=this.CurBaseId, talkId=this.CurTalkId, segmentId=this.CurSegId, segBaseIndex=this.CurSegBaseIndex });
				}
            }
            else
            {
				if (Eventor != null)
                {
					Eventor( new ConversationManager.Args{ type=ConversationManager.Args.EType.Begin
						, curCId = this.currentCId, curMissionId = this.currentMissionId
						, actorId=this.ActorId, baseId=this.CurBaseId, talkId=this.CurTalkId, segmentId=this.CurSegId, segBaseIndex=this.CurSegBaseIndex });
				}

                DialogEnd(-1);
            }
        }

        /// <summary>
        /// Entry point for other systems. When idle, the dialog plays at once as Specified;
        /// otherwise it is queued in cachedConversation, which Update starts after the current talk
        /// ends.
        /// </summary>
        public void StartConversationAction(DialogOne dOne, Actor actor, bool needRotate = true, int curCId = -1, int curMissionId = -1)
        {
            if (currentDialogType == ConvDialogType.None)
            {
                currentDialogType = ConvDialogType.Specified;
                StartConversation(dOne, actor, needRotate, curCId, curMissionId);
            }
            else
            {
                AddConversationToCache(dOne, actor, needRotate, curCId, curMissionId);
            }
        }

        /// <summary>
        /// With talkStart, ShowDialogChoice is dispatched at once with an empty title, no choices,
        /// no callback and actor -1.
        /// </summary>
        public void AddConversationToCache(DialogOne dOne, Actor actor, bool needRotate = true, int curCId = -1, int curMissionId = -1, bool talkStart = true)
        {
            int actorId = -1;
            if (actor != null)
                actorId = actor.id;
            cachedConversation.Add(new ConversationCache(dOne, actorId, needRotate, curCId, curMissionId));
            if (talkStart)
                MessageManager.Instance.Dispatch("ShowDialogChoice", new object[] { string.Empty, string.Empty, null, -1 });
        }

        /// <summary>
        /// Sort depending on the curCId and curMissionId(Show by parent to child)
        /// </summary>
        private void SortCache()
        {
            // Orders entries by curCId descending, then by the missions' MissionNO ascending.
            // Example: conversation ids 3, -1 and 7 sort to 7, 3, -1. Pairs where either mission
            // has no base info compare equal, and List.Sort is not stable, so such pairs may swap.
            cachedConversation.Sort(delegate(ConversationCache a, ConversationCache b)
            {
                if (a.curCId > b.curCId)
                    return -1;
                else if (a.curCId < b.curCId)
                    return 1;

                MissionBaseInfo mBaseA = MissionManager.GetInstance.GetmissionBaseInfo(a.curMissionId);
                if (mBaseA == null)
                    return 0;

                MissionBaseInfo mBaseB = MissionManager.GetInstance.GetmissionBaseInfo(b.curMissionId);
                if (mBaseB == null)
                    return 0;
                if (mBaseA.MissionNO > mBaseB.MissionNO)
                    return 1;
                else if (mBaseA.MissionNO < mBaseB.MissionNO)
                    return -1;

                return 0;
            });
        }

        /// <summary>
        /// Always dispatches the empty ShowDialogChoice, with no talkStart option.
        /// </summary>
        public void AddLaterCachedConversation(DialogOne dOne, Actor actor, bool needRotate = true, int curCId = -1, int curMissionId = -1)
        {
            int actorId = -1;
            if (actor != null)
                actorId = actor.id;
            laterCachedConversation.Add(new ConversationCache(dOne, actorId, needRotate, curCId, curMissionId));
            MessageManager.Instance.Dispatch("ShowDialogChoice", new object[] { string.Empty, string.Empty, null, -1 });
        }

        /// <summary>
        /// Plays and removes only the first entry, so the list must be non-empty and sorted by the
        /// caller beforehand. The type is set to Specified before starting.
        /// </summary>
        private void StartCacheConversation(List<ConversationCache> cacheList)
        {
            currentDialogType = ConvDialogType.Specified;
            Actor actor = ActorMgr.Instance.Get(cacheList[0].actorId);
            StartConversation(cacheList[0].dOne, actor, cacheList[0].needRotate, cacheList[0].curCId, cacheList[0].curMissionId);
            cacheList.RemoveAt(0);
        }
        /// <summary>
        /// Sort depending on the curCId and curMissionId(Show by parent to child)
        /// </summary>
        private void SortLaterCache()
        {
            // Same comparison as SortCache, applied to the later queue.
            laterCachedConversation.Sort(delegate(ConversationCache a, ConversationCache b)
            {
                if (a.curCId > b.curCId)
                    return -1;
                else if (a.curCId < b.curCId)
                    return 1;

                MissionBaseInfo mBaseA = MissionManager.GetInstance.GetmissionBaseInfo(a.curMissionId);
                if (mBaseA == null)
                    return 0;

                MissionBaseInfo mBaseB = MissionManager.GetInstance.GetmissionBaseInfo(b.curMissionId);
                if (mBaseB == null)
                    return 0;
                if (mBaseA.MissionNO > mBaseB.MissionNO)
                    return 1;
                else if (mBaseA.MissionNO < mBaseB.MissionNO)
                    return -1;

                return 0;
            });
        }
        /// <summary>
        /// on opening conversation, if there are cached dialogOne, then save them to stack for later use. 
        /// </summary>
        /// <param name="talkToActorId"></param>
        /// <param name="cacheList"></param>
        private void ClearToStack(int talkToActorId, List<ConversationCache> cacheList)
        {
            // Appends every remaining entry, in order, after any entries already stacked for the
            // NPC, then empties the source so Update does not start them.
            if (cacheList.Count > 0)
            {
                if (stackedCachedConversation.ContainsKey(talkToActorId))
                {
                    stackedCachedConversation[talkToActorId].AddRange(cacheList);
                }
                else
                {
                    // A copy is stored because cacheList is cleared right after.
                    stackedCachedConversation.Add(talkToActorId, new List<ConversationCache>(cacheList));
                }
                cacheList.Clear();
            }
        }

        #endregion


        #region Start Talk and Entering Segments

        /// <summary>
        /// Dispatches on the current entry's type. Translation and BaseId entries speak as
        /// startTalkActor, Segment and Talk entries come from table data, and customized entries
        /// are built from the entry's string. Other types show nothing.
        /// </summary>
        public void ShowDialog(DialogOne dOne)
        {
            currentDialogOne = dOne;
            var curData = currentDialogOne.CurrentData;
            switch (curData.type)
            {
                case DialogIdType.Translation:
                    ShowTrans(curData.id, -1);
                    break;
                case DialogIdType.BaseId:
                    ShowBase(curData.id, -1);
                    break;
                case DialogIdType.Segment:
                    ShowSegment(ConvSegment.Get(curData.id));
                    break;
                case DialogIdType.Talk:
                    ShowTalk(ConvTalk.Create(curData.id));
                    break;
                case DialogIdType.CustomizedSegBase:
                    ShowCustomized(curData);
                    break;
                case DialogIdType.CustomizedSeg:
                    ShowCustomized(curData);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Starts queued conversations once idle. Starting a general-cache entry discards the whole
        /// later queue. When the later queue is used, its first entry starts and the rest are
        /// dropped rather than stacked as in Talk2Npc.
        /// </summary>
        protected override void Update()
        {
            if (currentDialogType == ConvDialogType.None && cachedConversation.Count > 0)
            {
                SortCache();
                StartCacheConversation(cachedConversation);
                laterCachedConversation.Clear();
            }
            if (currentDialogType == ConvDialogType.None && laterCachedConversation.Count > 0)
            {
                SortLaterCache();
                StartCacheConversation(laterCachedConversation);
                laterCachedConversation.Clear();
            }

        }


        /// <summary>
        /// Shows one translated line. The speaker is resolved (startTalkActor when actorId is -1),
        /// ReplaceContent fills the text, the actors turn when allowed, and the panel opens with
        /// ClickNext before speech plays for the text id. The choice list starts empty, so only a
        /// replacer can add buttons.
        /// </summary>
        public void ShowTrans(int transId, int actorId = -1)
        {
            if (actorId == -1)
                actorId = startTalkActorId;
            curActor = ActorMgr.Instance.Get(actorId);
            curSpeakToActor = Module<Player>.Self.actor;
            AddInvolveNpc(curActor);
            string title = TextMgr.GetStr(transId);
            Action<int> callBack = ClickNext;
            List<string> choiceList = new List<string>();
            ReplaceContent(ref title, ref choiceList);
            if (curSpeakToActor != null && needRotate)
                SetActorRotation(curActor, curSpeakToActor);
            // Show Buttons
            MessageManager.Instance.Dispatch("ShowDialogChoice", new object[] { title, null, callBack, actorId });
            if (curActor != null)
                curActor.SpeakByTextId(transId);
        }

        /// <summary>
        /// The segment base fills the title and currentChoice together, and ReplaceContent may edit
        /// both. When rotating, the first base's animation and expression are applied. actorId -1
        /// falls back to curActor's id, so callers set curActor first.
        /// </summary>
        public void ShowSegmentBase(ConvSegmentBase segment, int actorId = -1)
        {
            if (actorId == -1)
                actorId = ActorId;
            currentSegBase = segment;
            currentChoice = new List<ConvBChoice>();

            string content = string.Empty;
            Action<int> callback = ClickNext;
            List<string> choiceList = currentSegBase.GetTileAndChoice(out content, ref currentChoice);
            ReplaceContent(ref content, ref choiceList);
            // A null list becomes a null array, which the panel receives as no buttons.
            string[] choiceArray = null;
            if (choiceList != null)
                choiceArray = choiceList.ToArray();
            AddInvolveNpc(curActor);
            if (curSpeakToActor != null && needRotate)
                SetActorRotation(curActor, curSpeakToActor, currentSegBase.FirstBaseAnimation, currentSegBase.FirstBaseExpression);
            MessageManager.Instance.Dispatch("ShowDialogChoice", new object[] { content, choiceArray, callback, actorId });
            if (curActor != null)
                curActor.SpeakByTextId(currentSegBase.FirstBaseTranslation);
        }

        /// <summary>
        /// Fills dynamic text by context. For Specified talks the conversation id picks the
        /// replacer: ids 801 and 805 pass the current entry's customizedStr as the single format
        /// argument. Research and ResetAbility delegate to their modules, and other types leave the
        /// text unchanged.
        /// </summary>
        private void ReplaceContent(ref string title, ref List<string> choiceList)
        {
            if (currentDialogType == ConvDialogType.Specified)
            {
                if (currentCId == 1001 || currentCId == 1002)
                {
                    // Applies only while the running engagement game is an OrderDishesGameRunner;
                    // otherwise the title stays as is.
                    var game = Module<EngagementGameManager>.Self.CurRunningGame as OrderDishesGameRunner;
                    if (game != null)
                    {
                        // converts waiter's words
                        game.CombineTalk(ref title);
                    }
                }
                else if (currentCId == 1110)
                {
                    SceneItemVoxelDungeonReset.ReplaceContent(ref title, ref choiceList);
                }
                else if(currentCId == 1111)
                {
                    SceneItemTimeLimitEntrance.ReplaceContent(ref title, ref choiceList);
                }
                else if (currentCId == 801)
                {
                    title = string.Format(title, currentDialogData.customizedStr);
                }
                else if(currentCId == 805)
                {
                    title = string.Format(title, currentDialogData.customizedStr);
                }
            }
            else if (currentDialogType == ConvDialogType.Research)
            {
                Module<BlueprintResearchManager>.Self.GetTileAndChoice(ref title, ref choiceList);
            }
            else if (currentDialogType == ConvDialogType.ResetAbility)
            {
                Module<PlayerAbilityModule>.Self.GetTileAndChoice(ref title, ref choiceList);
            }
        }

        /// <summary>
        /// Wraps one base id in a temporary segment base with index 0 and shows it, with the player
        /// set as listener.
        /// </summary>
        public void ShowBase(int baseId, int actorId = -1)
        {
            if (actorId == -1)
                actorId = startTalkActorId;
            curActor = ActorMgr.Instance.Get(actorId);
            curSpeakToActor = Module<Player>.Self.actor;
            ConvSegmentBase segment = new ConvSegmentBase(0, baseId.ToString());
            ShowSegmentBase(segment, actorId);
        }

        /// <summary>
        /// Resolves speaker and listener ids against startTalkActor and shows the first base, so
        /// the segment needs at least one base.
        /// </summary>
        public void ShowSegment(ConvSegment cSeg)
        {
            currentSeg = cSeg;
            curActor = ConvSegment.GetSpeakerOrSpeakTo(cSeg.speakerId, startTalkActor);
            curSpeakToActor = ConvSegment.GetSpeakerOrSpeakTo(cSeg.speakToId, startTalkActor);
            currentSegBase = currentSeg.segmentBaseList[0];
            ShowSegmentBase(currentSegBase, ActorId);
        }

        /// <summary>
        /// Enters the talk at its first segment; TalkClickNext moves through the rest.
        /// </summary>
        public void ShowTalk(ConvTalk cTalk)
        {
            currentTalk = cTalk;
            ShowSegment(currentTalk.segmentList[0]);
        }

        /// <summary>
        /// Builds the base or segment from the entry's customizedStr instead of table data. The
        /// CustomizedSeg path mirrors ShowSegment and keeps the result in currentSeg.
        /// </summary>
        public void ShowCustomized(DialogIdData customIdData)
        {
            if (customIdData.type == DialogIdType.CustomizedSegBase)
            {
                ConvSegmentBase customSegBase = new ConvSegmentBase(customIdData.customizedStr, 0);
                ShowSegmentBase(customSegBase, ActorId);
            }
            else if (customIdData.type == DialogIdType.CustomizedSeg)
            {
                currentSeg = new ConvSegment(customIdData.customizedStr);
                curActor = ConvSegment.GetSpeakerOrSpeakTo(currentSeg.speakerId, startTalkActor);
                curSpeakToActor = ConvSegment.GetSpeakerOrSpeakTo(currentSeg.speakToId, startTalkActor);
                currentSegBase = currentSeg.segmentBaseList[0];
                ShowSegmentBase(currentSegBase, ActorId);
            }
        }

        #endregion


        #region Proceed Dialog

        /// <summary>
        /// Handles a menu click; out-of-range indices are ignored. Choices that keep talking switch
        /// currentDialogType and show a new dialog. Choices that launch another system call
        /// DialogEnd first, except PK, which starts its game before ending.
        /// </summary>
        private void SelectNext(int index)
        {
            if (index < 0 || index >= currentChoice.Count)
                return;

            ConvBChoice nextChoice = currentChoice[index];
            switch (nextChoice.choiceType)
            {
                case ChoiceType.MissionStart:
                    {
                        relatedId = nextChoice.relatedId;
                        DialogOne dOne;
                        // If the mission cannot be received, a fixed free dialog is shown instead,
                        // and the click is still reported to MissionManager.
                        bool canAccept = Module<MissionManager>.Self.CheckCanReceive(relatedId, null);
                        if (!canAccept)
                        {
                            currentDialogType = ConvDialogType.Free;
                            dOne = DialogUnit.GetDialogOneFromUnitStr("122", null);
                            ShowDialog(dOne);
                            MissionManager.GetInstance.ClickNPCWithMission(ActorId, nextChoice.relatedId);
                        }
                        else
                        {
                            currentDialogType = ConvDialogType.MissionStart;
                            dOne = MissionTalk.GetStartTalk(nextChoice.relatedId);
                            // A mission without a start talk ends the conversation first and then
                            // reports the click.
                            if (dOne == null)
                            {
                                DialogEnd(index);
                                MissionManager.GetInstance.ClickNPCWithMission(ActorId, nextChoice.relatedId);
                            }
                            else
                            {
                                currentMissionId = nextChoice.relatedId;
                                ShowDialog(dOne);
                                MissionManager.GetInstance.ClickNPCWithMission(ActorId, nextChoice.relatedId);
                            }
                        }
                    }
                    break;
                case ChoiceType.MissionSubmit:
                    {
                        relatedId = nextChoice.relatedId;
                        currentDialogType = ConvDialogType.MissionSubmit;
                        // The submit itself happens in DialogEnd's MissionSubmit branch once this
                        // talk finishes, using the relatedId set above.
                        DialogOne dOne = Module<MissionProcessManager>.Self.GetSubmitTalk(nextChoice.relatedId);
                        if (dOne == null)
                        {
                            DialogEnd(index);
                        }
                        else
                        {
                            currentMissionId = nextChoice.relatedId;
                            ShowDialog(dOne);
                        }
                    }
                    break;
                case ChoiceType.Store:
                    {
                        currentDialogType = ConvDialogType.Store;
                        relatedId = nextChoice.relatedId;

                        DialogOne dOne = StoreTalk.GetTalk(nextChoice.relatedId);
                        if (dOne == null)
                            DialogEnd(index);
                        else
                            ShowDialog(dOne);
                    }
                    break;
                case ChoiceType.StartTalk:
                    currentDialogType = ConvDialogType.Free;
                    relatedId = nextChoice.relatedId;
                    // Uses GetFreeTalk, not GetFirstTalk. The favor behavior below runs whether or
                    // not a talk was found.
                    DialogOne free = GetFreeTalk(ActorId);
                    if (free == null)
                    {
                        DialogEnd(index);
                    }
                    else
                    {
                        ShowDialog(free);
                    }
                    //好感度表现
                    if (Module<FavorManager>.Self.CanExecuteFavorBehavior(ActorId, (int)FavorBehaviorEvent.Talk))
                        Module<FavorManager>.Self.ExecuteFavorBehavior(ActorId, (int)FavorBehaviorEvent.Talk);

                    break;
                // The farewell voice for the starting actor plays before the conversation is torn
                // down.
                case ChoiceType.Leave:
                    currentDialogType = ConvDialogType.Leave;
                    SayVoice(startTalkActorId);
                    DialogEnd(index);
                    break;
                case ChoiceType.Engagement:
                    currentDialogType = ConvDialogType.Engagement;
                    DialogEnd(index);
                    // ShowEngagement gets true for Engagement and false for the Play choice below.
                    Module<EGMgr>.Self.ShowEngagement(nextChoice.relatedId, true);
                    break;
                case ChoiceType.GiveGift:
                    currentDialogType = ConvDialogType.GiveGift;
                    // curActor is kept first because DialogEnd clears it before the gift flow
                    // needs it.
                    Actor tempActor = curActor;
                    DialogEnd(index);
                    Module<Player>.Self.GiveGift(tempActor);
                    break;
                case ChoiceType.PK:
                    currentDialogType = ConvDialogType.PK;
                    // PK starts while curActor is still set; DialogEnd then takes its default
                    // branch.
                    Module<PKSystem>.Self.StartGame(curActor);
                    DialogEnd(index);
                    break;
                case ChoiceType.Gobang:
                    currentDialogType = ConvDialogType.Gobang;
                    DialogEnd(index);
                    // Each mini game is entered after DialogEnd has cleared the conversation.
                    Module<MiniGameMgr>.Self.Enter(new GobangGame());
                    break;
                case ChoiceType.CaiQuan:
                    currentDialogType = ConvDialogType.CaiQuan;
                    DialogEnd(index);
                    Module<MiniGameMgr>.Self.Enter(new CaiQuanMiniGameRunner(nextChoice.relatedId));
                    break;
                case ChoiceType.SynthesisUpgrade:
                    currentDialogType = ConvDialogType.SynthesisUpgrade;
                    DialogEnd(index);
                    // The home menu state opens only after the conversation has ended.
                    UIStateMgr.Instance.ChangeStateByType(UIStateMgr.StateType.HomeMenu, false);
                    break;
                case ChoiceType.Research:
                    currentDialogType = ConvDialogType.Research;
                    relatedId = nextChoice.relatedId;
                    // ReplaceContent branches on the Research type rather than this id, but the id
                    // still goes out in Eventor args and DialogEnd's snapshot.
                    currentCId = 772;
                    DialogOne dialogOne = Module<BlueprintResearchManager>.Self.GetResearchTalk();
                    if (dialogOne == null)
                        DialogEnd(index);
                    else
                        ShowDialog(dialogOne);
                    break;
                case ChoiceType.ResetAbility:
                    currentDialogType = ConvDialogType.ResetAbility;
                    relatedId = nextChoice.relatedId;
                    currentCId = 781;
                    DialogOne dialogOneReset = Module<PlayerAbilityModule>.Self.GetResetTalk();
                    if (dialogOneReset == null)
                        DialogEnd(index);
                    else
                        ShowDialog(dialogOneReset);
                    break;
                case ChoiceType.EngagementStart:
                    currentDialogType = ConvDialogType.EngagementStart;
                    relatedId = nextChoice.relatedId;
                    DialogEnd(index);
                    Module<EGMgr>.Self.StartEngagement();
                    break;
                case ChoiceType.EngagementEnd:
                    currentDialogType = ConvDialogType.EngagementEnd;
                    relatedId = nextChoice.relatedId;
                    DialogEnd(index);
                    Module<EGMgr>.Self.CancelEngagement(EGStopType.GiveUp);
                    break;
                case ChoiceType.Play:
                    currentDialogType = ConvDialogType.Play;
                    DialogEnd(index);
                    Module<EGMgr>.Self.ShowEngagement(nextChoice.relatedId, false);
                    break;
                case ChoiceType.PlayStart:
                    currentDialogType = ConvDialogType.PlayeStart;
                    relatedId = nextChoice.relatedId;
                    DialogEnd(index);
                    // PlayStart and PlayEnd reuse the same EGMgr start and give-up calls as
                    // EngagementStart and EngagementEnd.
                    Module<EGMgr>.Self.StartEngagement();
                    break;
                case ChoiceType.PlayEnd:
                    currentDialogType = ConvDialogType.PlayEnd;
                    relatedId = nextChoice.relatedId;
                    DialogEnd(index);
                    Module<EGMgr>.Self.CancelEngagement(EGStopType.GiveUp);
                    break;
                case ChoiceType.Confession:
                    currentDialogType = ConvDialogType.Confession;
                    relatedId = nextChoice.relatedId;
                    DialogEnd(index);
                    // Confession, marriage and breakup each get the NPC id after the conversation
                    // has ended.
                    Module<Player>.Self.Confession(relatedId);
                    break;
                case ChoiceType.Marriage:
                    currentDialogType = ConvDialogType.Marriage;
                    relatedId = nextChoice.relatedId;
                    DialogEnd(index);
                    Module<MGMgr>.Self.StartMarriage(relatedId);
                    break;
                case ChoiceType.SnowBallFight:
                    currentDialogType = ConvDialogType.SnowBallFight;
                    relatedId = nextChoice.relatedId;
                    DialogEnd(index);
                    SnowBallMgr.Instance.DO();
                    break;
                case ChoiceType.BreakUp:
                    currentDialogType = ConvDialogType.BreakUp;
                    relatedId = nextChoice.relatedId;
                    DialogEnd(index);
                    Module<Player>.Self.BreakUp(relatedId);
                    break;
                case ChoiceType.Fetch:
                    currentDialogType = ConvDialogType.Fetch;
                    relatedId = nextChoice.relatedId;
                    DialogEnd(index);
                    // Items produced by the actor with relatedId go into the player's bag after
                    // the conversation has ended.
                    Module<Player>.Self.bag.AddItems(Module<ActorMgr>.Self.Get(relatedId).FetchItemObjects().ToArray(), true, AddItemMode.Default);
                    break;
            }

        }

        /// <summary>
        /// Clicks the next.
        /// </summary>
        /// <param name="index">Index.</param>
        private void ClickNext(int index)
        {
            // stop animation and expression
            if (curActor != null)
            {
                // The current speaker's speech and dynamic-face expression stop on every click
                // before advancing.
                curActor.StopSpeak();
                curActor.StopExpression(false, ExpressionLayer.DynamicFace);
            }
            // Routes by the current entry's type. BaseId and CustomizedSegBase share one handler,
            // and Segment and CustomizedSeg share another.
            switch (currentDialogOne.CurrentData.type)
            {
                case DialogIdType.Translation:
                    TransClickNext(index);
                    break;
                case DialogIdType.BaseId:
                case DialogIdType.CustomizedSegBase:
                    SegBaseClickNext(index);
                    break;
                case DialogIdType.Segment:
                case DialogIdType.CustomizedSeg:
                    SegmentClickNext(index);
                    break;
                case DialogIdType.Talk:
                    TalkClickNext(index);
                    break;
            }
        }

        /// <summary>
        /// Raises Next directly instead of through NextEvent, because a translation entry has no
        /// segment base and NextEvent would mark that as an interruption.
        /// </summary>
        public void TransClickNext(int index)
        {
            if (Eventor != null)
            {
				Eventor( new ConversationManager.Args{ type=ConversationManager.Args.EType.Next
					, curCId = this.currentCId, curMissionId = this.currentMissionId
					, actorId=this.ActorId, baseId=this.CurBaseId, talkId=this.CurTalkId, segmentId=this.CurSegId, segBaseIndex=this.CurSegBaseIndex });
			}

            // A listener that called StopConversation during Next set wasInterupted, so advancing
            // is skipped.
            if (wasInterupted)
                return;

            DialogTurnNext(index);
        }

        public void SegBaseClickNext(int index)
        {
            NextEvent(index);

            if (wasInterupted)
                return;

            DialogTurnNext(index);
        }

        public void SegmentClickNext(int index)
        {
            NextEvent(index);

            if (wasInterupted)
                return;

            // Walks the bases of the current segment; after the last one, DialogOne moves to its
            // next entry.
            ConvSegmentBase nextSegBase = currentSeg.NextSegmentBase(currentSegBase);
            if (nextSegBase != null)
            {
                ShowSegmentBase(nextSegBase);
            }
            else
            {
                DialogTurnNext(index);
            }
        }

        public void TalkClickNext(int index)
        {
            NextEvent(index);

            if (wasInterupted)
                return;

            // GetNextSegment updates currentSeg and currentSegBase in place using the chosen
            // index, and a null result means the talk is over. The speaker is resolved again
            // before the check, so curActor follows the new segment.
            ConvTalk nextTalk = currentTalk.GetNextSegment(ref currentSeg, ref currentSegBase, index);
            curActor = ConvSegment.GetSpeakerOrSpeakTo(currentSeg.speakerId, startTalkActor);
            if (nextTalk != null)
            {
                currentTalk = nextTalk;
                ShowSegmentBase(currentSegBase);
            }
            else
            {
                DialogTurnNext(index);
            }
        }

        // Next event;
        public void NextEvent(int index)
        {
            // Raises Next, then Choice with the picked index when the current base is a choice. A
            // missing base logs an error, or a warning if already interrupted, and sets
            // wasInterupted so the caller stops advancing.
            if (Eventor != null)
            {
				Eventor( new ConversationManager.Args{ type=ConversationManager.Args.EType.Next
					, curCId = this.currentCId, curMissionId = this.currentMissionId
					, actorId=this.ActorId, baseId=this.CurBaseId, talkId=this.CurTalkId, segmentId=this.CurSegId, segBaseIndex=this.CurSegBaseIndex });
			}
            if (currentSegBase == null)
            {
                if (wasInterupted != true)
                {
                    if (currentDialogOne != null)
                    {
                        Debug.LogError("Next make segBase==null! " + currentDialogOne.ToString());
                    }
                    else
                    {
                        Debug.LogError("segBase==null! curDialogOne==null!");
                    }
                }
                else
                {
                    if (currentDialogOne != null)
                    {
                        Debug.LogWarning("Next make segBase==null! " + currentDialogOne.ToString());
                    }
                    else
                    {
                        Debug.LogWarning("segBase==null! curDialogOne==null!");
                    }
                }

                wasInterupted = true;
                return;
            }

            if (currentSegBase.IsChoice)
            {
                if (Eventor != null)
                {
                    Eventor( new ConversationManager.Args{ type=ConversationManager.Args.EType.Choice
                        , curCId = this.currentCId, curMissionId = this.currentMissionId
                        , actorId=this.ActorId, baseId=this.CurBaseId, talkId=this.CurTalkId, segmentId=this.CurSegId, segBaseIndex=this.CurSegBaseIndex, SelectIndex=index });
                }
            }
            if (currentSegBase == null && wasInterupted != true)
            {
                Debug.LogWarning("Choice make curSegBase==null! " + currentDialogOne.ToString());
                wasInterupted = true;
            }
        }
        // 翻下拉
        public void DialogTurnNext(int index)
        {
            // Moves to the next entry and shows it, or ends the conversation after the last entry
            // with the given index.
            if (currentDialogOne.HasNext)
            {
                this.currentDialogOne.Next();
                this.ShowDialog(this.currentDialogOne);
            }
            else
            {
                DialogEnd(index);
            }
        }

        public void DialogEnd(int index)
        {
            // The type is reset to None first, so anything started from the branches below sees
            // the conversation as finished. The ids are copied before Clear wipes them, and every
            // end event carries this snapshot with the starting actor's id as actorId.
            var kindEndDialog = currentDialogType;
            currentDialogType = ConvDialogType.None;
            ConvSegmentBase endSegBase = currentSegBase;
            int endCId = currentCId;
            int endMissionId = currentMissionId;
            int endStartTalkActorId = startTalkActorId;
            int endCurBaseId = CurBaseId;
            int endCurTalkId = CurTalkId;
            int endCurSegId = CurSegId;
            int endCurSegBase = CurSegBaseIndex;
            // Each branch raises EndBeforeClear, plus EndChoiceBeforeClear when the last base was
            // a choice, then does its follow-up. GiveGift returns without clearing. Free returns
            // when the menu is shown again, and Research and ResetAbility return when a cached
            // dialog starts.
            switch (kindEndDialog)
            {
                case ConvDialogType.MissionSubmit:
                    MessageManager.Instance.Dispatch("HideDialogChoice");
                    if (Eventor != null)
                    {
 				        Eventor( new ConversationManager.Args{ type=ConversationManager.Args.EType.EndBeforeClear
							, curCId = endCId, curMissionId = endMissionId
							, actorId=endStartTalkActorId, baseId=endCurBaseId, talkId=endCurTalkId, segmentId=endCurSegId, segBaseIndex=endCurSegBase });
					}
                    // Uses the snapshot, so it reports the base that was on screen when the end
                    // came.
                    if (endSegBase != null && endSegBase.IsChoice && Eventor != null)
                    {
					    Eventor( new ConversationManager.Args{ type=ConversationManager.Args.EType.EndChoiceBeforeClear
							, curCId = endCId, curMissionId = endMissionId
							, actorId=endStartTalkActorId, baseId=endCurBaseId, talkId=endCurTalkId, segmentId=endCurSegId, segBaseIndex=endCurSegBase, SelectIndex=index });
                    }
                    // relatedId still holds the mission chosen in SelectNext, because Clear has
                    // not run yet.
                    Module<MissionProcessManager>.Self.SubmitMission(relatedId);
                    break;
                case ConvDialogType.Store:
                    MessageManager.Instance.Dispatch("HideDialogChoice");
                    if (Eventor != null)
                    {
				        Eventor( new ConversationManager.Args{ type=ConversationManager.Args.EType.EndBeforeClear
							, curCId = endCId, curMissionId = endMissionId
							, actorId=endStartTalkActorId, baseId=endCurBaseId, talkId=endCurTalkId, segmentId=endCurSegId, segBaseIndex=endCurSegBase });
					}
                    if (endSegBase != null && endSegBase.IsChoice && Eventor != null)
                    {
					    Eventor( new ConversationManager.Args{ type=ConversationManager.Args.EType.EndChoiceBeforeClear
							, curCId = endCId, curMissionId = endMissionId
							, actorId=endStartTalkActorId, baseId=endCurBaseId, talkId=endCurTalkId, segmentId=endCurSegId, segBaseIndex=endCurSegBase, SelectIndex=index });
                    }
                    // Opens the store whose id came from the selected choice.
                    MessageManager.Instance.Dispatch("ToggleStore", new object[] { relatedId });
                    break;
                case ConvDialogType.GiveGift:
                    MessageManager.Instance.Dispatch("HideDialogChoice");
                    if (Eventor != null)
                    {
				        Eventor(new ConversationManager.Args{ type=ConversationManager.Args.EType.EndBeforeClear
							, curCId = endCId, curMissionId = endMissionId
							, actorId=endStartTalkActorId, baseId=endCurBaseId, talkId=endCurTalkId, segmentId=endCurSegId, segBaseIndex=endCurSegBase });
					}
                    if (endSegBase != null && endSegBase.IsChoice && Eventor != null)
                    {
					    Eventor(new ConversationManager.Args{ type=ConversationManager.Args.EType.EndChoiceBeforeClear
							, curCId = endCId, curMissionId = endMissionId
							, actorId=endStartTalkActorId, baseId=endCurBaseId, talkId=endCurTalkId, segmentId=endCurSegId, segBaseIndex=endCurSegBase, SelectIndex=index });
                    }
                    // Returns before ClearTalkingState and End, so the camera, actor behavior and
                    // fields are not reset here.
                    return;
                case ConvDialogType.Research:
                    if (Eventor != null)
                    {
				        Eventor( new ConversationManager.Args{ type=ConversationManager.Args.EType.EndBeforeClear
							, curCId = endCId, curMissionId = endMissionId
							, actorId=endStartTalkActorId, baseId=endCurBaseId, talkId=endCurTalkId, segmentId=endCurSegId, segBaseIndex=endCurSegBase });
					}
                    if (endSegBase != null && endSegBase.IsChoice && Eventor != null)
                    {
					    Eventor(new ConversationManager.Args{ type=ConversationManager.Args.EType.EndChoiceBeforeClear
							, curCId = endCId, curMissionId = endMissionId
							, actorId=endStartTalkActorId, baseId=endCurBaseId, talkId=endCurTalkId, segmentId=endCurSegId, segBaseIndex=endCurSegBase, SelectIndex=index });
                    }
                    // A cached dialog that starts here has already replaced the conversation state
                    // through StartConversation, so returning keeps that state from being cleared.
                    if (endSegBase != null && endSegBase.IsChoice && ShowCacheConversation()) //代表玩家选择研究物品 此时判断此次对话中是否有缓冲对话需要播放
                    {
                        return;
                    }
                    MessageManager.Instance.Dispatch("HideDialogChoice");
                    break;
                case ConvDialogType.ResetAbility:
                    if (Eventor != null)
                    {
				        Eventor( new ConversationManager.Args{ type=ConversationManager.Args.EType.EndBeforeClear
							, curCId = endCId, curMissionId = endMissionId
							, actorId=endStartTalkActorId, baseId=endCurBaseId, talkId=endCurTalkId, segmentId=endCurSegId, segBaseIndex=endCurSegBase });
					}
                    if (endSegBase != null && endSegBase.IsChoice && Eventor != null)
                    {
					    Eventor( new ConversationManager.Args{ type=ConversationManager.Args.EType.EndChoiceBeforeClear
							, curCId = endCId, curMissionId = endMissionId
							, actorId=endStartTalkActorId, baseId=endCurBaseId, talkId=endCurTalkId, segmentId=endCurSegId, segBaseIndex=endCurSegBase, SelectIndex=index });
                    }
                    // Same early return as Research, so a started cached dialog keeps its state.
                    if (endSegBase != null && endSegBase.IsChoice && ShowCacheConversation())
                    {
                        return;
                    }
                    MessageManager.Instance.Dispatch("HideDialogChoice");
                    break;
                case ConvDialogType.Free:
                    MessageManager.Instance.Dispatch("HideDialogChoice");
                    if (Eventor != null)
                    {
				        Eventor( new ConversationManager.Args{ type=ConversationManager.Args.EType.EndBeforeClear
							, curCId = endCId, curMissionId = endMissionId
							, actorId=endStartTalkActorId, baseId=endCurBaseId, talkId=endCurTalkId, segmentId=endCurSegId, segBaseIndex=endCurSegBase });
					}
                    if (endSegBase != null && endSegBase.IsChoice && Eventor != null)
                    {
					    Eventor(new ConversationManager.Args{ type=ConversationManager.Args.EType.EndChoiceBeforeClear
							, curCId = endCId, curMissionId = endMissionId
							, actorId=endStartTalkActorId, baseId=endCurBaseId, talkId=endCurTalkId, segmentId=endCurSegId, segBaseIndex=endCurSegBase, SelectIndex=index });
                    }
                    // Free talk goes back to the choice menu when there is more than one option,
                    // without raising End, and is free talk again while the menu is up. With one
                    // option or none, the conversation closes.
                    currentChoice = new List<ConvBChoice>();
                    List<string> choiceList = new List<string>();
                    // GetChoices runs before ClearTalkingState, so startTalkActor is still set.
                    GetChoices(currentChoice, choiceList);
                    if (currentChoice.Count > 1)
                    {
                        currentDialogType = ConvDialogType.Free;
                        // show Buttons
                        choiceList.Add(TextMgr.GetStr(10));//结束对话
                        ConvBChoice endChoice = new ConvBChoice();
                        endChoice.choiceType = ChoiceType.Leave;
                        currentChoice.Add(endChoice);
                        curSpeakToActor = Module<Player>.Self.actor;
                        curActor = startTalkActor;
                        SetActorRotation(curActor, curSpeakToActor);
                        Action<int> callBack = SelectNext;
                        MessageManager.Instance.Dispatch("ShowCommunicateChoice", new object[] { choiceList, null, callBack, startTalkActor, currentChoice });
                        return;
                    }
                    break;
                default:
                    // Covers every other type, including MissionStart, Specified, Leave and the
                    // launch choices such as PK.
                    MessageManager.Instance.Dispatch("HideDialogChoice");
                    if (Eventor != null)
                    {
				        Eventor( new ConversationManager.Args{ type=ConversationManager.Args.EType.EndBeforeClear
							, curCId = endCId, curMissionId = endMissionId
							, actorId=endStartTalkActorId, baseId=endCurBaseId, talkId=endCurTalkId, segmentId=endCurSegId, segBaseIndex=endCurSegBase });
					}
                    if (endSegBase != null && endSegBase.IsChoice && Eventor != null)
                    {
                       Eventor( new ConversationManager.Args{ type=ConversationManager.Args.EType.EndChoiceBeforeClear
							, curCId = endCId, curMissionId = endMissionId
							, actorId=endStartTalkActorId, baseId=endCurBaseId, talkId=endCurTalkId, segmentId=endCurSegId, segBaseIndex=endCurSegBase, SelectIndex=index });
                    }
                    break;
            }

            // stop talking
            ClearTalkingState();

            //END  
            if (Eventor != null)
            {
			    // End is raised after ClearTalkingState, so a conversation started by an End
			    // listener keeps its state.
			    Eventor( new ConversationManager.Args{ type=ConversationManager.Args.EType.End
					, curCId = endCId, curMissionId = endMissionId
					, actorId=endStartTalkActorId, baseId=endCurBaseId, talkId=endCurTalkId, segmentId=endCurSegId, segBaseIndex=endCurSegBase });
			}

            // EndChoice is sent only when the ending base was a choice, with the index passed to
            // DialogEnd.
            if (endSegBase != null && endSegBase.IsChoice && Eventor != null)
            {
			    Eventor( new ConversationManager.Args{ type=ConversationManager.Args.EType.EndChoice
					, curCId = endCId, curMissionId = endMissionId
					, actorId=endStartTalkActorId, baseId=endCurBaseId, talkId=endCurTalkId, segmentId=endCurSegId,segBaseIndex=endCurSegBase, SelectIndex=index });
            }
        }

        #endregion

        #region Other Functions

        // end all interaction
        public void StopConversation()
        {
            // Stops the conversation from outside and does nothing when idle. A message talk goes
            // to StopAllMessageConversation. Otherwise it marks the interruption, releases NPCs
            // and the player's look target, hides the panel, restores the camera, raises End and
            // clears. Queued caches are kept.
            if (currentDialogType != ConvDialogType.None)
            {
                // message conversation will not stop here
                if (currentDialogType == ConvDialogType.MessageTalk)
                {
                    StopAllMessageConversation();
                    return;
                }
                wasInterupted = true;
                EndNpcSpeakBehavior();
                EndPlayerTalk();
                MessageManager.Instance.Dispatch("HideDialogChoice");
                CameraManager.Instance.EndFirstPosition(startTalkActor == null ? null : startTalkActor.transform);
                //END  
                if (Eventor != null)
				{
					// Ids are read live before Clear runs, so actorId is the starting actor's id.
					Eventor(new ConversationManager.Args{ type=ConversationManager.Args.EType.End
						, curCId = this.currentCId, curMissionId = this.currentMissionId
						, actorId=this.startTalkActorId, baseId=this.CurBaseId, talkId=this.CurTalkId, segmentId=this.CurSegId, segBaseIndex=this.CurSegBaseIndex });
				}
                Clear();
            }
        }

        /// <summary>
        /// Any running conversation is stopped first. The caller's callback goes straight to the
        /// panel, so the caller, not ClickNext, drives advancing.
        /// </summary>
        public void StartMessageConversation(int messageId, int contentTransId, Action<int> segmentCallBack, Actor npcActor)
        {
            StopConversation();
            currentDialogType = ConvDialogType.MessageTalk;
            curActor = npcActor;
            this.messageId = messageId;

            if (curActor != null)
            {
                // The NPC's queued actions are cleared, it is put into conversation with the
                // player, and its bubble is removed.
                npcActor.ClearActionQueue();
                npcActor.SetConversation(Module<Player>.Self.actor, string.Empty);
                AddInvolveNpc(npcActor);
                MessageManager.Instance.Dispatch("RemoveBubble", new object[] { npcActor.id });
            }
            MessageManager.Instance.Dispatch("ShowDialogChoice", new object[] { TextMgr.GetStr(contentTransId), null, segmentCallBack, ActorId });
        }

        /// <summary>
        /// Only the message conversation with the matching id ends. Unlike StopConversation, it
        /// leaves the player's look target and the camera alone.
        /// </summary>
        public void StopMesssageConversation(int messageId)
        {
            if (currentDialogType == ConvDialogType.MessageTalk && this.messageId == messageId)
            {
                EndNpcSpeakBehavior();
                MessageManager.Instance.Dispatch("HideDialogChoice");
                 // end call
                if (Eventor != null)
				{
					Eventor(new ConversationManager.Args{ type=ConversationManager.Args.EType.End
						, curCId = this.currentCId, curMissionId = this.currentMissionId
						, actorId=this.startTalkActorId, baseId=this.CurBaseId, talkId=this.CurTalkId, segmentId=this.CurSegId, segBaseIndex=this.CurSegBaseIndex });
				}
                Clear();
            }
        }
        /// <summary>
        /// not clear up all the lists
        /// just stop all conversation, clear contents and doesn't record.
        /// </summary>
        public void StopAllMessageConversation()
        {
            // Hides the panel and marks the manager idle without Clear or End, so actors and
            // involvedNpc keep their state.
            if (currentDialogType == ConvDialogType.MessageTalk)
            {
                MessageManager.Instance.Dispatch("HideDialogChoice");
                messageId = -1;
                currentDialogType = ConvDialogType.None;
            }
        }

        /// <summary>
        /// Resets live conversation fields only. currentDialogOne, relatedId, needRotate,
        /// wasInterupted and all queues keep their values.
        /// </summary>
        public void Clear()
        {
            startTalkActor = null;
            involvedNpc = new List<Actor>();
            currentTalk = null;
            currentSeg = null;
            currentSegBase = null;
            currentChoice = null;
            currentCId = -1;
            currentMissionId = -1;
            curActor = null;
            curSpeakToActor = null;
            curListeners = new List<Actor>();
            currentDialogType = ConvDialogType.None;
            messageId = -1;
        }

        /// <summary>
        /// A null speaker does nothing. With a listener, the speaker enters conversation with the
        /// given animation, and a non-empty expression is held on the dynamic-face layer. Then the
        /// player looks at the speaker and the other involved NPCs turn toward it.
        /// </summary>
        public void SetActorRotation(Actor speaker, Actor speakTo, string animation = "", string expression = "")
        {
            if (speaker == null)
                return;
            if (speakTo != null)
                SetNpcSpeakBehavior(speaker, speakTo, animation);
            if (expression != string.Empty)
            {
                speaker.SetExpression(expression, ExpressionLayer.DynamicFace, ExpressionPlayMode.Hold,ExpressionBlendType.PreImmediately_NewInCurve);
            }
            SetPlayerTalkTo(speaker);
            SetInvolvedListener(speaker);
        }

        public void SetNpcSpeakBehavior(Actor speaker, Actor speakTo, string animation = "")
        {
            // Actors without a behavior are skipped.
            if (speaker.behavior != null)
            {
                speaker.SetConversation(speakTo, animation);
            }

        }
        /// <summary>
        /// Ends the speak behavior.
        /// Npc will turn head to view what Player is looking by Camera.main
        /// </summary>
        public void EndNpcSpeakBehavior()
        {
            // Null entries are skipped; the list itself is replaced only by Clear.
            foreach (Actor it in involvedNpc)
            {
                if (it != null)
                {
                    it.SetConversation(null, string.Empty);
                }
            }
        }

        public void AddInvolveNpc(Actor npc)
        {
            if (npc == null)
                return;
            // The player's own actor is never added and duplicates are ignored, so each NPC
            // appears at most once.
            if (npc != Module<Player>.Self.actor && !involvedNpc.Contains(npc))
                involvedNpc.Add(npc);
        }

        /// <summary>
        /// Sets the involved listener. The Involved Npcs will follow the speaker's head
        /// </summary>
        /// <param name="speaker">Speaker.</param>
        public void SetInvolvedListener(Actor speaker)
        {
            if (speaker == null)
                return;
            // stop other's action
            foreach (Actor it in involvedNpc)
            {
                // The speaker is excluded, so it keeps facing its own listener.
                if (it != speaker)
                {
                    SetNpcSpeakBehavior(it, speaker);
                }
            }
        }

        /// <summary>
        ///PlayerTalk will let Camera.main   follow the Player'NPC which is talking
        /// </summary>
        /// <param name="npc">Npc.</param>
        public void SetPlayerTalkTo(Actor npc)
        {
            // Does nothing for null or the player's own actor; otherwise the player looks at the
            // NPC's head.
            if (npc != null && npc != Module<Player>.Self.actor)
            {
                Module<Player>.Self.actor.SetLookAtTrans(npc.GetHead(), true, 0);
            }
        }

        public void EndPlayerTalk()
        {
            Module<Player>.Self.actor.ClearLookAtTrans();
        }

        public void LastId()
        {
        }

        #endregion

        #region Choices
        /// <summary>
        /// Ties a choice type on an NPC to a mission; GetChoices sets relatedToMission when any
        /// mark matches the NPC and type. Saved as three ints.
        /// </summary>
        public class ChoiceMissionMark
        {
            public int id;
            public int npcId;
            public ChoiceType type;

            public ChoiceMissionMark() { }
            /// <summary>
            /// type arrives as an int and is cast to ChoiceType without a range check.
            /// </summary>
            public ChoiceMissionMark(int id, int npcId, int type)
            {
                this.id = id;
                this.npcId = npcId;
                this.type = (ChoiceType)type;
            }

            public void Serialize(BinaryWriter w)
            {
                w.Write(id);
                w.Write(npcId);
                w.Write((int)type);
            }

            public void Deserialize(BinaryReader r, int version)
            {
                this.id = r.ReadInt32();
                this.npcId = r.ReadInt32();
                this.type = (ChoiceType)r.ReadInt32();
            }
        }

        /// <summary>
        /// Builds the menu in a fixed order: non-main active missions, then submittable non-main
        /// missions under process control, then each interaction the NPC repository allows. Labels
        /// and choices are appended together so indexes match. relatedToMission is looked up on
        /// curActor, so curActor must be set.
        /// </summary>
        private void GetChoices(List<ConvBChoice> currentChoice, List<string> choiceList)
        {
            Mission[] missions = MissionManager.GetInstance.GetActivedMissionByNPC(startTalkActor.id);
            for (int i = 0; i < missions.Length; ++i)
            {// 对话任务
                if (missions[i].IsMain == false)
                {// 进行中此NPC相关的
                    choiceList.Add(TextMgr.GetStr(missions[i].MissionShowName));
                    ConvBChoice choice = new ConvBChoice();
                    choice.choiceType = ChoiceType.MissionStart;
                    choice.relatedId = missions[i].InstanceID;
                    currentChoice.Add(choice);
                }
            }
            missions = MissionManager.GetInstance.GetCansubmitTargetMissionByNpc(startTalkActor.id);
            for (int i = 0; i < missions.Length; ++i)
            {	// 提交任务	
                // Only missions controlled by MissionProcessManager are listed, since the submit
                // path uses its GetSubmitTalk and SubmitMission.
                if (missions[i].IsMain == false && Cyrivan.ModuleNs.Module<Cyrivan.Missions.MissionProcessManager>.Self.UnderProcessControl(missions[i].InstanceID) == true)	// 与Ntalk互斥，载入剧情的任务列表里没有配
                {
                    choiceList.Add(TextMgr.GetStr(missions[i].MissionShowName));
                    ConvBChoice choice = new ConvBChoice();
                    choice.choiceType = ChoiceType.MissionSubmit;
                    choice.relatedId = missions[i].InstanceID;
                    currentChoice.Add(choice);
                }
            }
            // 闲聊
            if (Module<NpcRepository>.Self.CanDoInteract(startTalkActor, InteractType.Talk))
            {
                choiceList.Add(TextMgr.GetStr(6));
                ConvBChoice choice = new ConvBChoice();
                choice.choiceType = ChoiceType.StartTalk;
                // Availability is checked on startTalkActor, but the mission mark is looked up on
                // curActor.
                choice.relatedToMission = HasMissionMark(curActor.id, choice.choiceType);
                currentChoice.Add(choice);
            }
            // 监控物研究
            if (Module<NpcRepository>.Self.CanDoInteract(startTalkActor, InteractType.Research) && Module<BlueprintResearchManager>.Self.CanResearchNpc(startTalkActorId))
            {
                choiceList.Add(TextMgr.GetStr(13));
                ConvBChoice choice = new ConvBChoice();
                choice.choiceType = ChoiceType.Research;
                choice.relatedId = startTalkActorId;
                choice.relatedToMission = HasMissionMark(curActor.id, choice.choiceType);
                currentChoice.Add(choice);
            }
            // 重置能力
            if (Module<NpcRepository>.Self.CanDoInteract(startTalkActor, InteractType.ResetAbility))
            {
                // No canClick or relatedToMission is set for this choice, so both keep their
                // defaults.
                choiceList.Add(TextMgr.GetStr(91201385));
                ConvBChoice choice = new ConvBChoice();
                choice.choiceType = ChoiceType.ResetAbility;
                choice.relatedId = startTalkActor.id;
                currentChoice.Add(choice);
            }
            // 商店
            if (startTalkActor.storeId != 0 && Module<StoreManagerV40>.Self.CanOpenStore(startTalkActor.storeId))
            {
                choiceList.Add(TextMgr.GetStr(100354));
                ConvBChoice choice = new ConvBChoice();
                choice.choiceType = ChoiceType.Store;
                choice.relatedId = startTalkActor.storeId;
                choice.relatedToMission = HasMissionMark(curActor.id, choice.choiceType);
                currentChoice.Add(choice);
            }
            // 赠送礼物
            if (Module<NpcRepository>.Self.CanDoInteract(startTalkActor, InteractType.GiveGift))
            {
                choiceList.Add(TextMgr.GetStr(7));
                ConvBChoice choice = new ConvBChoice();
                choice.choiceType = ChoiceType.GiveGift;
                choice.relatedId = startTalkActor.id;
                choice.canClick = Module<NpcRepository>.Self.IsEnabledInteract(startTalkActor, InteractType.GiveGift);
                choice.relatedToMission = HasMissionMark(curActor.id, choice.choiceType);
                currentChoice.Add(choice);
            }
            // 切磋
            if (Module<NpcRepository>.Self.CanDoInteract(startTalkActor, InteractType.PK))
            {
                choiceList.Add(TextMgr.GetStr(11));
                ConvBChoice choice = new ConvBChoice();
                choice.choiceType = ChoiceType.PK;
                choice.relatedId = startTalkActor.id;
                choice.canClick = Module<NpcRepository>.Self.IsEnabledInteract(startTalkActor, InteractType.PK);
                choice.relatedToMission = HasMissionMark(curActor.id, choice.choiceType);
                currentChoice.Add(choice);
            }
            // 约会相关
            if (Module<NpcRepository>.Self.CanDoInteract(startTalkActor, InteractType.Engagement))
            {
                choiceList.Add(TextMgr.GetStr(8));
                ConvBChoice choice = new ConvBChoice();
                choice.choiceType = ChoiceType.Engagement;
                choice.relatedId = startTalkActor.id;
                choice.canClick = Module<NpcRepository>.Self.IsEnabledInteract(startTalkActor, InteractType.Engagement);
                choice.relatedToMission = HasMissionMark(curActor.id, choice.choiceType);
                currentChoice.Add(choice);
            }
            // 五子棋
            if (Module<NpcRepository>.Self.CanDoInteract(startTalkActor, InteractType.Gobang))
            {
                choiceList.Add(TextMgr.GetStr(TextConst.Gobang));
                ConvBChoice choice = new ConvBChoice();
                choice.choiceType = ChoiceType.Gobang;
                choice.relatedId = startTalkActor.id;
                choice.relatedToMission = HasMissionMark(curActor.id, choice.choiceType);
                currentChoice.Add(choice);
            }
            // 合成强化
            if (Module<NpcRepository>.Self.CanDoInteract(startTalkActor, InteractType.SynthesisUpgrade))
            {
                choiceList.Add(TextMgr.GetStr(201386));
                ConvBChoice choice = new ConvBChoice();
                choice.choiceType = ChoiceType.SynthesisUpgrade;
                choice.relatedId = startTalkActor.id;
                choice.relatedToMission = HasMissionMark(curActor.id, choice.choiceType);
                currentChoice.Add(choice);
            }
            //主动邀请
            if (Module<NpcRepository>.Self.CanDoInteract(startTalkActor, InteractType.EngagementStart))
            {
                choiceList.Add(TextMgr.GetStr(100376));
                ConvBChoice choice = new ConvBChoice();
                choice.choiceType = ChoiceType.EngagementStart;
                choice.relatedId = startTalkActor.id;
                choice.canClick = Module<NpcRepository>.Self.IsEnabledInteract(startTalkActor, InteractType.EngagementStart);
                choice.relatedToMission = HasMissionMark(curActor.id, choice.choiceType);
                currentChoice.Add(choice);
            }
            //结束邀请
            if (Module<NpcRepository>.Self.CanDoInteract(startTalkActor, InteractType.EngagementEnd))
            {
                choiceList.Add(TextMgr.GetStr(102034));
                ConvBChoice choice = new ConvBChoice();
                choice.choiceType = ChoiceType.EngagementEnd;
                choice.relatedId = startTalkActor.id;
                choice.canClick = Module<NpcRepository>.Self.IsEnabledInteract(startTalkActor, InteractType.EngagementEnd);
                choice.relatedToMission = HasMissionMark(curActor.id, choice.choiceType);
                currentChoice.Add(choice);
            }
            //玩耍
            if (Module<NpcRepository>.Self.CanDoInteract(startTalkActor, InteractType.Play))
            {
                choiceList.Add(TextMgr.GetStr(102040));
                ConvBChoice choice = new ConvBChoice();
                choice.choiceType = ChoiceType.Play;
                choice.relatedId = startTalkActor.id;
                choice.canClick = Module<NpcRepository>.Self.IsEnabledInteract(startTalkActor, InteractType.Play);
                choice.relatedToMission = HasMissionMark(curActor.id, choice.choiceType);
                currentChoice.Add(choice);
            }
            //开始
            if (Module<NpcRepository>.Self.CanDoInteract(startTalkActor, InteractType.PlayStart))
            {
                choiceList.Add(TextMgr.GetStr(102041));
                ConvBChoice choice = new ConvBChoice();
                choice.choiceType = ChoiceType.PlayStart;
                choice.relatedId = startTalkActor.id;
                choice.canClick = Module<NpcRepository>.Self.IsEnabledInteract(startTalkActor, InteractType.PlayStart);
                choice.relatedToMission = HasMissionMark(curActor.id, choice.choiceType);
                currentChoice.Add(choice);
            }
            //取消
            if (Module<NpcRepository>.Self.CanDoInteract(startTalkActor, InteractType.PlayEnd))
            {
                choiceList.Add(TextMgr.GetStr(102042));
                ConvBChoice choice = new ConvBChoice();
                choice.choiceType = ChoiceType.PlayEnd;
                choice.relatedId = startTalkActor.id;
                choice.canClick = Module<NpcRepository>.Self.IsEnabledInteract(startTalkActor, InteractType.PlayEnd);
                choice.relatedToMission = HasMissionMark(curActor.id, choice.choiceType);
                currentChoice.Add(choice);
            }
            //表白
            if (Module<NpcRepository>.Self.CanDoInteract(startTalkActor, InteractType.Confession))
            {
                choiceList.Add(TextMgr.GetStr(102043));
                ConvBChoice choice = new ConvBChoice();
                choice.choiceType = ChoiceType.Confession;
                choice.relatedId = startTalkActor.id;
                choice.canClick = Module<NpcRepository>.Self.IsEnabledInteract(startTalkActor, InteractType.Confession);
                choice.relatedToMission = HasMissionMark(curActor.id, choice.choiceType);
                currentChoice.Add(choice);
            }
            //求婚
            if (Module<NpcRepository>.Self.CanDoInteract(startTalkActor, InteractType.Marriage))
            {
                choiceList.Add(TextMgr.GetStr(102091));
                ConvBChoice choice = new ConvBChoice();
                choice.choiceType = ChoiceType.Marriage;
                choice.relatedId = startTalkActor.id;
                choice.canClick = Module<NpcRepository>.Self.IsEnabledInteract(startTalkActor, InteractType.Marriage);
                choice.relatedToMission = HasMissionMark(curActor.id, choice.choiceType);
                currentChoice.Add(choice);
            }
            //猜拳
            if (Module<NpcRepository>.Self.CanDoInteract(startTalkActor, InteractType.CaiQuan))
            {
                choiceList.Add(TextMgr.GetStr(TextConst.CaiQuan));
                ConvBChoice choice = new ConvBChoice();
                choice.choiceType = ChoiceType.CaiQuan;
                choice.relatedId = startTalkActor.id;
                // Also disabled while the player holds an extra item.
                choice.canClick = Module<NpcRepository>.Self.IsEnabledInteract(startTalkActor, InteractType.CaiQuan) && !Module<Player>.Self.HasExtraHoldItem();
                choice.relatedToMission = HasMissionMark(curActor.id, choice.choiceType);
                currentChoice.Add(choice);
            }
            //雪球大战
            if (Module<NpcRepository>.Self.CanDoInteract(startTalkActor, InteractType.SnowBallFight))
            {
                choiceList.Add(TextMgr.GetStr(TextConst.SnowBallFight));//雪球大战!
                ConvBChoice choice = new ConvBChoice();
                choice.choiceType = ChoiceType.SnowBallFight;
                choice.relatedId = startTalkActor.id;
                choice.canClick = Module<NpcRepository>.Self.IsEnabledInteract(startTalkActor, InteractType.SnowBallFight);
                choice.relatedToMission = HasMissionMark(curActor.id, choice.choiceType);
                currentChoice.Add(choice);
            }

            //分手
            if (Module<NpcRepository>.Self.CanDoInteract(startTalkActor, InteractType.BreakUp))
            {
                choiceList.Add(TextMgr.GetStr(103021));
                ConvBChoice choice = new ConvBChoice();
                choice.choiceType = ChoiceType.BreakUp;
                choice.relatedId = startTalkActor.id;
                choice.canClick = Module<NpcRepository>.Self.IsEnabledInteract(startTalkActor, InteractType.BreakUp);
                choice.relatedToMission = HasMissionMark(curActor.id, choice.choiceType);
                currentChoice.Add(choice);
            }

            // 收取产出
            if (Module<NpcRepository>.Self.CanDoInteract(startTalkActor, InteractType.Fetch))
            {
                choiceList.Add(TextMgr.GetStr(52));
                ConvBChoice choice = new ConvBChoice();
                choice.choiceType = ChoiceType.Fetch;
                choice.relatedId = startTalkActor.id;
                choice.canClick = Module<NpcRepository>.Self.IsEnabledInteract(startTalkActor, InteractType.Fetch);
                choice.relatedToMission = HasMissionMark(curActor.id, choice.choiceType);
                currentChoice.Add(choice);
            }
        }
        #endregion

        #region Interface for other mod

        // about whether in talking
        public bool InTalking(int actorId)
        {
            // True only while a conversation is active and the actor is the current speaker, which
            // can differ from the actor talked to when a segment names another speaker.
            if (currentDialogType != ConvDialogType.None && actorId == ActorId)
                return true;
            return false;
        }

        /// <summary>
        /// The camera is restored before Clear nulls startTalkActor, whose transform
        /// EndFirstPosition receives.
        /// </summary>
        public void ClearTalkingState()
        {
            // stop talking
            CameraManager.Instance.EndFirstPosition(startTalkActor == null ? null : startTalkActor.transform);
            EndNpcSpeakBehavior();
            EndPlayerTalk();
            Clear();
        }

        /// <summary>
        /// True only when idle with no general-cache entries waiting; later-cached and stacked
        /// entries are not counted.
        /// </summary>
        public bool CanShowConversation()
        {
            if (currentDialogType == ConvDialogType.None)
            {
                if (cachedConversation == null || cachedConversation.Count == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 当Npc需要等待前置剧情完成时，要做标注
        /// </summary>
        /// <param name="id"></param>
        public void AddChoiceMissionMark(int id, int npcId, int type)
        {
            // Duplicates are kept; RemoveChoiceMissionMark removes one matching entry per call.
            npcChoiceMissionMark.Add(new ChoiceMissionMark(id, npcId, type));
        }

        /// <summary>
        /// Removes the choice mission mark.
        /// </summary>
        /// <param name="id">剧情取消/技能升级; Npc要解除某个功能不可执行标示，允许玩家操作时</param>
        public void RemoveChoiceMissionMark(int id, int npcId, int type)
        {
            // Removes the first mark with the same id, NPC and type. When none matches, Find gives
            // null and Remove(null) removes nothing.
            npcChoiceMissionMark.Remove(npcChoiceMissionMark.Find(it => it.id == id && it.npcId == npcId && (int)it.type == type));
        }

        private bool HasMissionMark(int npcId, ChoiceType type)
        {
            // Matches on NPC and type only; the mark id is ignored.
            return npcChoiceMissionMark.Find(it => it.npcId == npcId && it.type == type) != null;
        }
        #endregion

        #region Archivable
        /// <summary>
        /// Writes a version int, then count-prefixed sections: one-shot talks, stacked caches (key,
        /// count, entries), then mission marks. The general and later caches and the live
        /// conversation are not saved, and section order must match Deserialize.
        /// </summary>
        protected override void Serialize(BinaryWriter w)
        {
            w.Write(2017110200);

            w.Write(npcTalkOnceStack.Count); // 每NPC一次性对话
            foreach (var it in npcTalkOnceStack)
            {
                it.Serialize(w);
            }
            w.Write(stackedCachedConversation.Keys.Count); // 待播对话
            foreach (var it in stackedCachedConversation)
            {
                w.Write(it.Key);
                w.Write(it.Value.Count);
                foreach (var its in it.Value)
                {
                    its.Serialize(w);
                }
            }
            w.Write(npcChoiceMissionMark.Count); // 剧情相关的选项特殊标记
            foreach (var it in npcChoiceMissionMark)
            {
                it.Serialize(w);
            }
        }

        /// <summary>
        /// Reads the sections in write order, replacing each collection. The mark section is read
        /// only when the stored version is at least the value Serialize writes; otherwise the
        /// current marks list is kept.
        /// </summary>
        protected override void Deserialize(BinaryReader r)
        {
            recordVersion = r.ReadInt32();

            int count = r.ReadInt32(); // 每NPC一次性对话
            npcTalkOnceStack = new List<NpcTalkStack>();
            for (int i = 0; i < count; i++)
            {
                var it = new NpcTalkStack();
                it.Deserialize(r, recordVersion);
                npcTalkOnceStack.Add(it);
            }
            count = r.ReadInt32(); // 待播对话
            stackedCachedConversation = new Dictionary<int, List<ConversationCache>>();
            for (int i = 0; i < count; i++)
            {
                int npcId = r.ReadInt32();
                // Dictionary.Add throws on a repeated key; Serialize writes each key once.
                stackedCachedConversation.Add(npcId, new List<ConversationCache>());
                int countt = r.ReadInt32();
                for (int j = 0; j < countt; j++)
                {
                    ConversationCache it = new ConversationCache();
                    it.Deserialize(r, recordVersion);
                    stackedCachedConversation[npcId].Add(it);
                }
            }
            if (recordVersion >= 2017110200)
            {
                count = r.ReadInt32(); // 剧情相关的选项特殊标记
                npcChoiceMissionMark = new List<ChoiceMissionMark>();
                for (int i = 0; i < count; i++)
                {
                    var it = new ChoiceMissionMark();
                    it.Deserialize(r, recordVersion);
                    npcChoiceMissionMark.Add(it);
                }
            }
        }

        /// <summary>
        /// Picks the NPC's greeting or farewell voice id and asks ActorMgr to speak it, passing the
        /// id exactly as returned.
        /// </summary>
        private void SayVoice(int id,bool isSayHi = false)
        {
            int voiceId = -1;
            if (isSayHi)
            {
                voiceId = Module<NpcRepository>.Self.GetSayHiId(id);
            }
            else
            {
                voiceId = Module<NpcRepository>.Self.GetSayByeId(id);
            }
            Module<ActorMgr>.Self.SpeakByVoiceId(id, voiceId);
        }
        #endregion
    }
}

/*
 * Runs a multi-day blueprint research that is driven by talks with one NPC and by the player
 * waking up. With no research active, the NPC offers up to three ResearchChoice tiers. Picking one
 * spends item 2060001 and picks a random learnable creation. The state then moves through Prepare
 * and Running to Finish, adding the creation's ResearchItem speed to progress on each wake-up, and
 * the following wake-up closes it and returns to None. While the research runs, a random
 * improvement item may be requested, and handing it in adds extra progress. All state is written
 * by Serialize and read back by Deserialize.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Cyrivan.ModuleNs;
using Cyrivan.ArchiveNs;
using System;
using Cyrivan.Conversations;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.MailNs;
using RensaTia;
using Community.CsharpSqlite;
using Cyrivan.Missions;
using Cyrivan.ItemSystem;

namespace Cyrivan.NotebookSystem
{
    [ModuleRequire(typeof(TimeManager), typeof(ConversationManager), typeof(SleepModule))]
    public class BlueprintResearchManager : ArchivableUpdatableModule<BlueprintResearchManager>
    {
        /// <summary>
        /// Life cycle of one research: None when idle, Prepare right after it is paid for, Running
        /// from the first wake-up, and Finish once progress reaches 1; the wake-up after Finish
        /// resets it to None.
        /// </summary>
        public enum ResearchState
        {
            None,
            Prepare,
            Running,
            Finish
        }

        /// <summary>
        /// Creation ids completed through research; GetCanLearnList counts them like learned
        /// blueprints, so they are excluded from later choices.
        /// </summary>
        public List<int> finishedCreationId = new List<int>();

        public ResearchState curState = ResearchState.None;
        public int curCreationId = -1;
        /// <summary>
        /// Progress before the latest step, so CurShowProgress shows the value from before the last
        /// wake-up's gain.
        /// </summary>
        public float lastProgress = 0;
        /// <summary>
        /// Fraction of the research done. It grows by CurSpeed per wake-up and by ImproveProgress
        /// per handed-in item, and may pass 1 before the state is checked.
        /// </summary>
        public float curProgress = 0;
        /// <summary>
        /// Item currently requested to speed up the research, or null when none is requested.
        /// </summary>
        public IdCount curImproveItem = null;
        /// <summary>
        /// Improvement items already handed in during this research; RandomImproveItem skips their
        /// ids.
        /// </summary>
        public List<IdCount> usedImproveItemList = new List<IdCount>();
        /// <summary>
        /// Wake-ups counted in Prepare and Running; in Finish, GetResearchTalk reads zero as a
        /// research that finished on the day it was paid for.
        /// </summary>
        private int pastDays = 0;

        /// <summary>
        /// Stays true until the first exchange in ExchangeFinishItem and selects which opening the
        /// no-tier dialog uses.
        /// </summary>
        public bool finishedFirst = true;

        /// <summary>
        /// Save version read by Deserialize; it decides whether finishedFirst is present in the
        /// data.
        /// </summary>
        private int record = -1;

        /// <summary>
        /// Tiers built by GenCdCountList for the current talk. Their order matches the dialog
        /// choices, so OnTalk and GetTileAndChoice index this list by choice position.
        /// </summary>
        private List<ResearchChoice> selectList = new List<ResearchChoice>();

        /// <summary>
        /// Cached preview object in the scene. It is not saved, so after a load it is looked up
        /// again by its scene item id.
        /// </summary>
        private SceneItemCreation sic = null;

        public float CurShowProgress { get { return lastProgress; } }

        /// <summary>
        /// Whole wake-ups still needed at the current speed, rounded up; for curProgress 0.25 and
        /// speed 0.25 this gives ceil(0.75 / 0.25) = 3.
        /// </summary>
        public int EstimatedTime { get { return Mathf.CeilToInt((1f - curProgress) / CurSpeed); } }

        /// <summary>
        /// Research rows are keyed by creation id, so this is null while no research is active
        /// (curCreationId -1) or when the id has no row.
        /// </summary>
        public ResearchItem CurResearchItem
        {
            get
            {
                return ResearchItem.GetRefData(curCreationId);
            }
        }

        public int StartMail
        {
            get
            {
                if (CurResearchItem == null)
                {
                    return -1;
                }
                return CurResearchItem.startMail;
            }
        }

        public int EndMail
        {
            get
            {
                if (CurResearchItem == null)
                {
                    return -1;
                }
                return CurResearchItem.endMail;
            }
        }

        public float ImproveProgress
        {
            get
            {
                if (CurResearchItem == null)
                {
                    return 0f;
                }
                return CurResearchItem.improveProgress;
            }
        }
        public float ImproveChance
        {
            get
            {
                if (CurResearchItem == null)
                {
                    return 0f;
                }
                return CurResearchItem.improveChance;
            }
        }
        public float CurSpeed
        {
            get
            {
                if (CurResearchItem == null)
                {
                    return 0f;
                }
                return CurResearchItem.speed;
            }
        }

        /// <summary>
        /// Prefab of the creation under research, or empty when either lookup finds no row.
        /// </summary>
        public string ReserchPrefabPath
        {
            get
            {
                if (CurResearchItem == null)
                {
                    return string.Empty;
                }
                if (CreationRefData.GetRefData(CurResearchItem.id) == null)
                {
                    return string.Empty;
                }
                return CreationRefData.GetRefData(CurResearchItem.id).prefabPath;
            }
        }

        /// <summary>
        /// True only for the research NPC, and only after the opening mission is accomplished.
        /// </summary>
        public bool CanResearchNpc(int npcId)
        {
            if (npcId == BlueprintResearchConstants.ResearchNpc && Module<Missions.MissionManager>.Self.HasAccomplishedMission(BlueprintResearchConstants.OpenMission))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the dialog id string for the current state and returns the first dialog that
        /// DialogIdData parses from it.
        /// </summary>
        public DialogOne GetResearchTalk()
        {
            DialogOne conv = null;
            string convStr = string.Empty;
            switch (curState)
            {
                // GenCdCountList runs here so that selectList matches the choices written below:
                // one 89 entry per tier, then a closing 94 entry.
                case ResearchState.None:
                    GenCdCountList();
                    if (selectList.Count > 0)
                    {
                        convStr += (-3).ToString() + '#';
                        convStr += 88.ToString();
                        for (int i = 0; i < selectList.Count; i++)
                        {
                            convStr += '&' + 89.ToString();
                        }
                        convStr += '&' + 94.ToString();
                        convStr += "=" + (-2) + '_' + 4;
                    }
                    else
                    {
                        // With no tier available, a single choice is offered instead, and the
                        // opening is 1507 or 1508 depending on whether the first exchange has been
                        // made.
                        convStr += (-3).ToString() + '#';
                        if (finishedFirst)
                        {
                            convStr += 1507.ToString();
                        }
                        else
                        {
                            convStr += 1508.ToString();
                        }
                        for (int i = 0; i < 1; i++)
                        {
                            convStr += '&' + 89.ToString();
                        }
                        convStr += '&' + 94.ToString();
                        convStr += "=" + (-2) + '_' + 4;
                    }
                    break;
                case ResearchState.Prepare:
                    {
                        convStr += 91.ToString();
                        break;
                    }
                case ResearchState.Running:
                    // The hand-in dialog is offered only when an item is requested and the bag
                    // holds enough of it. Dialog 92 is used when the item is requested but the bag
                    // is short, and 91 when nothing is requested.
                    if (CanImproveItem)
                    {
                        if (HasEnoughImproveItem)
                        {
                            convStr += 498.ToString() + '_' + 1;
                        }
                        else
                        {
                            convStr += 92.ToString();
                        }
                    }
                    else
                    {
                        convStr += 91;
                    }
                    break;
                case ResearchState.Finish:
                    // A zero count means the research reached Finish when it was paid for, before
                    // any wake-up.
                    if (pastDays == 0)
                    {
                        convStr += 91;
                    }
                    else
                    {
                        convStr += 100;
                    }
                    break;
                default:
                    break;
            }
            conv = DialogIdData.GetDialogIdDataFromStr(convStr)[0];
            return conv;
        }

        /// <summary>
        /// Fills selectList from tiers sorted by ascending cost. For each distinct cdCount it keeps
        /// the first tier that still has a learnable creation, and it stops at three.
        /// </summary>
        void GenCdCountList()
        {
            selectList.Clear();
            foreach (var rc in ResearchChoice.GetSortedAllRefData())
            {
                // A later tier with a cost already listed is skipped, even if it has learnable
                // creations.
                var samefind = selectList.Find(it => it.cdCount == rc.cdCount);
                if (samefind == null)
                {
                    List<IdCount> canLearnList = GetCanLearnList(rc.creationList);
                    if (canLearnList.Count > 0)
                    {
                        selectList.Add(rc);
                    }
                }
                if (selectList.Count >= 3)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Picks one learnable creation of the tier at random; it returns false and leaves
        /// curCreationId unchanged when none remain.
        /// </summary>
        bool GenCurCreation(ResearchChoice choiceData)
        {
            List<IdCount> canLearnList = GetCanLearnList(choiceData.creationList);
            if (canLearnList.Count == 0)
            {
                Debug.LogError("no creation can Research!");
                return false;
            }
            System.Random rd = new System.Random();
            curCreationId = canLearnList[rd.Next(canLearnList.Count)].id;
            return true;
        }

        /// <summary>
        /// Entry counts act as thresholds: an unknown entry is offered only when at least that many
        /// entries of the same list are already known. For a list A_0, B_1, C_2 with nothing known,
        /// only A qualifies; once A is learned or researched, B qualifies too.
        /// </summary>
        List<IdCount> GetCanLearnList(List<IdCount> researchData)
        {
            // An entry counts as known when it was finished by research here or is already in the
            // notebook.
            int alreadyLearnCount = researchData.FindAll(
                it => 
            {
                if (finishedCreationId.Contains(it.id) || Module<NotebookManager>.Self.HasLearnedBlueprint(it.id))
                {
                    return true;
                }
                return false;
            }).Count;
            var unlearnList = researchData.FindAll(it =>!finishedCreationId.Contains(it.id) && !Module<NotebookManager>.Self.HasLearnedBlueprint(it.id));
            var canLearnList = unlearnList.FindAll(it => it.count <= alreadyLearnCount);
            return canLearnList;
        }

        /// <summary>
        /// Checks the bag for at least count of item 2060001, the item that tier costs are compared
        /// against.
        /// </summary>
        bool HasEnoughCD(int count)
        {
            return Module<Player>.Self.bag.GetItemCount(2060001) >= count;
        }

        bool CanImproveItem
        {
            get
            {
                return curImproveItem != null;
            }
        }

        bool HasEnoughImproveItem
        {
            get
            {
                if (CanImproveItem)
                {
                    return Module<Player>.Self.bag.GetItemCount(curImproveItem.id) >= curImproveItem.count;
                }
                return false;
            }
        }

        /// <summary>
        /// Fills the placeholders in the dialog text built by GetResearchTalk, so it relies on
        /// selectList from that call. In None, each choice gets its tier cost, or the fixed cost 10
        /// when only the exchange choice exists. In Running, the title and choices get the
        /// requested item and its count.
        /// </summary>
        public void GetTileAndChoice(ref string title, ref List<string> choiceList)
        {
            switch (curState)
            {
                case ResearchState.None:
                    if (choiceList != null)
                    {
                        if (selectList.Count > 0)
                        {
                            for (int i = 0; i < selectList.Count && i < choiceList.Count; i++)
                            {
                                choiceList[i] = string.Format(choiceList[i], selectList[i].cdCount.ToString());
                            }
                        }
                        else
                        {
                            choiceList[0] = string.Format(choiceList[0], 10.ToString());
                        }
                    }
                    break;
                case ResearchState.Running:
                    if (CanImproveItem)
                    {
                        title = ConversationUtils.ReplaceItemContent(title, curImproveItem.id, curImproveItem.count);
                        if (choiceList != null)
                        {
                            for (int i = 0; i < choiceList.Count; i++)
                            {
                                choiceList[i] = ConversationUtils.ReplaceItemContent(choiceList[i], curImproveItem.id, curImproveItem.count);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Resets all research state; record becomes 0 until Deserialize reads a save version.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();
            finishedCreationId = new List<int>();
            curState = ResearchState.None;
            curCreationId = -1;
            lastProgress = 0;
            curProgress = 0;
            curImproveItem = null;
            usedImproveItemList = new List<IdCount>();
            pastDays = 0;

            finishedFirst = true;

            selectList = new List<ResearchChoice>();
            record = 0;
            sic = null;
        }

        /// <summary>
        /// Loads both tables before subscribing, because the wake-up and talk handlers read them
        /// through CurResearchItem.
        /// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();
            ResearchChoice.LoadDataBase();
            ResearchItem.LoadDataBase();
            Module<SleepModule>.Self.PlayerWakeUpBeforeArchiveEvent += WakeUpRefresh;
            Module<ConversationManager>.Self.Eventor += OnTalk;
        }

        /// <summary>
        /// Each module is checked for null before its handler is removed.
        /// </summary>
        protected override void OnRelease()
        {
            base.OnRelease();
            ResearchChoice.ClearData();
            ResearchItem.ClearData();
            if (Module<SleepModule>.Self != null)
            {
                Module<SleepModule>.Self.PlayerWakeUpBeforeArchiveEvent -= WakeUpRefresh;
            }
            if (Module<ConversationManager>.Self != null)
            {
                Module<ConversationManager>.Self.Eventor -= OnTalk;
            }
            
        }

        /// <summary>
        /// Advances the research by one day on each wake-up.
        /// </summary>
        void WakeUpRefresh()
        {
            // A finished research is closed only on the wake-up after it reached Finish. The end
            // mail is sent if the row names one, the creation is recorded as finished, and all
            // progress is cleared.
            if (curState == ResearchState.Finish)
            {
                if (EndMail != -1)
                {
                    Debug.Log("send finish email!");
                    Module<MailManager>.Self.SendToMailBox(MailLearnBlueprintFactory.Create(EndMail, curCreationId));
                }
                finishedCreationId.Add(curCreationId);
                curCreationId = -1;
                lastProgress = 0f;
                curProgress = 0f;
                curImproveItem = null;
                usedImproveItemList = new List<IdCount>();
                curState = ResearchState.None;
                pastDays = 0;
                RemovePreviewModel();
            }
            else if (curState == ResearchState.Running)
            {
                // The preview is refreshed with the progress from before this step is added.
                RefreshPreviewModel();
                ++pastDays;
                // Worked case: with speed 0.25, 0.25 is added at payment; wake 1 (Prepare) gives
                // 0.5, wake 2 gives 0.75, wake 3 gives 1 and sets Finish, and wake 4 closes the
                // research.
                lastProgress = curProgress;
                curProgress += CurSpeed;
                if (curProgress >= 1f)
                {
                    curImproveItem = null;
                    curState = ResearchState.Finish;
                }
                // The next request is drawn after the state change, so a research that has just
                // finished gets none.
                RandomImproveItem();
            }
            else if (curState == ResearchState.Prepare)
            {
                if (StartMail != -1)
                {
                    // The start mail reports EstimatedTime as it stood before this wake-up's step
                    // is added.
                    Debug.Log("send prepare email! time: " + EstimatedTime + "d");
                    Module<MailManager>.Self.SendToMailBox(MailNotificationFactory.Create(StartMail, EstimatedTime));
                }
                // The preview object is created on the first wake-up, not at payment.
                CreatePreviewModel();
                ++pastDays;
                lastProgress = curProgress;
                curProgress += CurSpeed;
                if (curProgress >= 1f)
                {
                    curState = ResearchState.Finish;
                }
                else
                {
                    curState = ResearchState.Running;
                }
                RandomImproveItem();
            }
        }

        /// <summary>
        /// Handles the choice made in conversation 772 with the research NPC, before the
        /// conversation is cleared.
        /// </summary>
        void OnTalk(ConversationManager.Args args)
        {
            if (args.type == ConversationManager.Args.EType.EndChoiceBeforeClear)
            {
                if (args.curCId == 772)
                {
                    Actor npcActor = StoryHelper.GetActor(BlueprintResearchConstants.ResearchNpc);
                    switch (curState)
                    {
                        case ResearchState.None:
                            // A valid tier with enough payment starts the research and breaks
                            // before ClearTalkingState. Too little payment queues dialog 98, and
                            // an index past the tiers, such as the closing choice, only clears the
                            // talking state.
                            if (selectList.Count > 0)
                            {
                                if (args.SelectIndex <= selectList.Count - 1)
                                {
                                    if (HasEnoughCD(selectList[args.SelectIndex].cdCount))
                                    {
                                        StartResearch(npcActor, args.SelectIndex);
                                        break;
                                    }
                                    else
                                    {
                                        Module<ConversationManager>.Self.AddConversationToCache(new DialogOne(new DialogIdData(98, DialogIdType.BaseId)), npcActor, true, 773);
                                    }
                                }
                            }
                            else
                            {
                                // Without tiers, only choice 0 acts, exchanging 10 of item 2060001
                                // when the bag holds them.
                                if (args.SelectIndex <= 0)
                                {
                                    if (HasEnoughCD(10))
                                    {
                                        ExchangeFinishItem(npcActor);
                                        break;
                                    }
                                    else
                                    {
                                        Module<ConversationManager>.Self.AddConversationToCache(new DialogOne(new DialogIdData(98, DialogIdType.BaseId)), npcActor, true, 773);
                                    }
                                }
                            }
                            Module<ConversationManager>.Self.ClearTalkingState();
                            break;
                        case ResearchState.Running:
                            // Choice 0 is the hand-in choice; any other choice ends the talk.
                            if (args.SelectIndex == 0)
                            {
                                ImproveItem(npcActor);
                            }
                            else
                            {
                                Module<ConversationManager>.Self.ClearTalkingState();
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The payment is taken and the reply queued before the creation is picked. The first day
        /// of progress is added at once, so a speed of 1 or more goes straight to Finish with
        /// pastDays still 0.
        /// </summary>
        void StartResearch(Actor actor, int selectIndex)
        {
            Module<Player>.Self.bag.RemoveItem(2060001, selectList[selectIndex].cdCount);
            Module<ConversationManager>.Self.AddConversationToCache(new DialogOne(new DialogIdData(99, DialogIdType.BaseId)), actor, true, 773);
            if (!GenCurCreation(selectList[selectIndex]))
            {
                return;
            }
            curProgress += CurSpeed;
            if (curProgress >= 1f)
            {
                curState = ResearchState.Finish;
            }
            else
            {
                curState = ResearchState.Prepare;
            }
        }

        /// <summary>
        /// Trades 10 of item 2060001 for one item 2060003 and switches the no-tier dialog to its
        /// later opening.
        /// </summary>
        void ExchangeFinishItem(Actor actor)
        {
            Module<Player>.Self.bag.RemoveItem(2060001, 10);
            Module<Player>.Self.bag.AddItem(2060003, 1);
            Module<ConversationManager>.Self.AddConversationToCache(new DialogOne(new DialogIdData(90, DialogIdType.BaseId)), actor, true, 773);
            finishedFirst = false;
        }

        /// <summary>
        /// Consumes the requested item, adds its progress at once and clears the request. The state
        /// is not checked here, so a total past 1 only becomes Finish at the next wake-up.
        /// </summary>
        void ImproveItem(Actor actor)
        {
            Module<Player>.Self.bag.RemoveItem(curImproveItem.id, curImproveItem.count);
            Module<ConversationManager>.Self.AddConversationToCache(new DialogOne(new DialogIdData(90, DialogIdType.BaseId)), actor, true, 773);
            usedImproveItemList.Add(curImproveItem);
            curProgress += ImproveProgress;
            curImproveItem = null;
            Debug.Log("ImproveItem! curProgress: " + curProgress);
        }

        /// <summary>
        /// With probability ImproveChance, requests a random improvement item whose id has not been
        /// handed in during this research; for improveChance 0.3, about 30 percent of wake-ups set
        /// a request. Otherwise, or when the research is finished or lists no items, the request is
        /// cleared.
        /// </summary>
        void RandomImproveItem()
        {
            if (curState == ResearchState.Finish)
            {
                curImproveItem = null;
                return;
            }
            if (CurResearchItem != null && CurResearchItem.improveItemList.Count > 0)
            {
                System.Random rd = new System.Random();
                List<IdCount> unUsedImproveItemList = CurResearchItem.improveItemList.FindAll(it => usedImproveItemList.Find(iter => iter.id == it.id) == null);
                if (unUsedImproveItemList.Count > 0 && rd.NextDouble() < ImproveChance)
                {
                    curImproveItem = unUsedImproveItemList[rd.Next(unUsedImproveItemList.Count)];
                }
                else
                {
                    curImproveItem = null;
                }
            }
            else
            {
                curImproveItem = null;
            }
        }

        void CreatePreviewModel()
        {
            // Spawns the preview creation at the research flag of the science scene, under the
            // fixed scene item id 100 that RefreshPreviewModel and RemovePreviewModel look up
            // again.
            Transform researchTransform = SceneFlagManager.Instance.GetTransform("science", "research");
            Debug.Log("CreateResearchCreationItem: research " + 100);
            sic = Module<SceneItemManager>.Self.Create(SceneItemType.Creation, 100, ReserchPrefabPath, "science", researchTransform.position, researchTransform.eulerAngles, "0", false) as SceneItemCreation;
            if (sic == null)
            {
                Debug.Log("CreateCreationItem: Create null! " + curCreationId);
                return;
            }
            sic.SetPreviewModel(true);
            sic.RefreshPreviewShow(curProgress);
        }

        void RefreshPreviewModel()
        {
            // Falls back to a lookup by id 100 when the cache is empty, as after loading a save.
            if (sic == null)
            {
                sic = Module<SceneItemManager>.Self.GetSceneItem(SceneItemType.Creation, 100) as SceneItemCreation;
            }
            if (sic != null)
            {
                sic.RefreshPreviewShow(curProgress);
            }
            else
            {
                Debug.LogError("Preview model is null! curCreationId: " + curCreationId);
            }
        }

        void RemovePreviewModel()
        {
            // Deletes the preview found in the cache or by id 100, then drops the cache.
            if (sic == null)
            {
                sic = Module<SceneItemManager>.Self.GetSceneItem(SceneItemType.Creation, 100) as SceneItemCreation;
            }
            if (sic != null)
            {
                Module<SceneItemManager>.Self.DeleteSceneItem(sic.Type, sic.ID);
                sic = null;
            }
        }

        /// <summary>
        /// Writes the save version first, then each state field in the exact order Deserialize
        /// reads them. A null request is written as a lone -1 instead of an id and count pair.
        /// </summary>
        protected override void Serialize(BinaryWriter w)
        {
            w.Write(BlueprintResearchConstants.Version_FinishItem);
            w.Write(finishedCreationId.Count);
            foreach (var a in finishedCreationId)
            {
                w.Write(a);
            }
            w.Write((int)curState);
            w.Write(curCreationId);
            w.Write(lastProgress);
            w.Write(curProgress);
            if (curImproveItem == null)
            {
                w.Write(-1);
            }
            else
            {
                w.Write(curImproveItem.id);
                w.Write(curImproveItem.count);
            }
            w.Write(usedImproveItemList.Count);
            foreach (var a in usedImproveItemList)
            {
                w.Write(a.id);
                w.Write(a.count);
            }
            w.Write(pastDays);
            w.Write(finishedFirst);
        }

        protected override void Deserialize(BinaryReader r)
        {
            // Reads fields in the same order Serialize writes them; the version read here decides
            // whether the trailing flag exists.
            record = r.ReadInt32();
            finishedCreationId = new List<int>();
            int listCount = r.ReadInt32();
            for (int i = 0; i < listCount; i++)
            {
                finishedCreationId.Add(r.ReadInt32());
            }
            curState = (ResearchState)r.ReadInt32();
            curCreationId = r.ReadInt32();
            lastProgress = r.ReadSingle();
            curProgress = r.ReadSingle();
            int improveItemId = r.ReadInt32();
            if (improveItemId == -1)
            {
                curImproveItem = null;
            }
            else
            {
                curImproveItem = new IdCount(improveItemId, r.ReadInt32());
            }
            usedImproveItemList = new List<IdCount>();
            listCount = r.ReadInt32();
            for (int i = 0; i < listCount; i++)
            {
                usedImproveItemList.Add(new IdCount(r.ReadInt32(), r.ReadInt32()));
            }
            pastDays = r.ReadInt32();
            // Older data ends before finishedFirst, so the field keeps its current value.
            if (record >= BlueprintResearchConstants.Version_FinishItem)
            {
                finishedFirst = r.ReadBoolean();
            }
        }

        protected override void Update() { }
    }

    /// <summary>
    /// One research tier from the research_choice table: its cost, compared against item 2060001,
    /// and the creations it can yield, each with its threshold.
    /// </summary>
    public class ResearchChoice
    {
        public int id;
        public int cdCount;
        public List<IdCount> creationList;

        public static Dictionary<int, ResearchChoice> refDataDic = null;
        public static List<ResearchChoice> researchList = null;

        public ResearchChoice(int id, int cdCount,
            List<IdCount> creationList)
        {
            this.id = id;
            this.cdCount = cdCount;
            this.creationList = creationList;
        }

        /// <summary>
        /// Reads every row, splitting creation_list into entries separated by ',' with id and count
        /// split by '_'. It then sorts researchList by ascending cdCount for GetSortedAllRefData.
        /// </summary>
        public static void LoadDataBase()
        {
            refDataDic = new Dictionary<int, ResearchChoice>();
            researchList = new List<ResearchChoice>();
            var reader = LocalDb.cur.ReadFullTable("research_choice");
            while (reader.Read())
            {
                int id = reader.GetInt32(reader.GetOrdinal("id"));
                int cdCount = reader.GetInt32(reader.GetOrdinal("cd_count"));
                var creationList = IdCount.GetIdCountList(reader.GetString(reader.GetOrdinal("creation_list")), ',', '_');
                ResearchChoice rc = new ResearchChoice(id, cdCount, creationList);
                refDataDic.Add(id, rc);
                researchList.Add(rc);
            }
            researchList.Sort((a, b) => 
            {
                if (a.cdCount > b.cdCount)
                {
                    return 1;
                }
                return -1;
            });
        }

        /// <summary>
        /// Only the dictionary is cleared; researchList keeps the last loaded rows.
        /// </summary>
        public static void ClearData()
        {
            refDataDic = null;
        }

        /// <summary>
        /// Needs LoadDataBase first, because the dictionary is null before it runs and after
        /// ClearData.
        /// </summary>
        public static ResearchChoice GetRefData(int id)
        {
            if (refDataDic.ContainsKey(id))
            {
                return refDataDic[id];
            }
            return null;
        }

        public static List<ResearchChoice> GetAllRefData()
        {
            return refDataDic.Values.ToList();
        }

        /// <summary>
        /// Returns the shared sorted list itself, not a copy.
        /// </summary>
        public static List<ResearchChoice> GetSortedAllRefData()
        {
            return researchList;
        }
    }

    /// <summary>
    /// Per-creation research settings from the research_list table, keyed by creation id.
    /// </summary>
    public class ResearchItem
    {
        public int id;
        public float speed;
        public float improveChance;
        public float improveProgress;
        public List<IdCount> improveItemList;
        public int startMail;
        public int endMail;

        public static Dictionary<int, ResearchItem> refDataDic = null;

        public ResearchItem(int id, float speed, float improveChance, float improveProgress, List<IdCount> improveItemList, int startMail, int endMail)
        {
            this.id = id;
            this.speed = speed;
            this.improveChance = improveChance;
            this.improveProgress = improveProgress;
            this.improveItemList = improveItemList;
            this.startMail = startMail;
            this.endMail = endMail;
        }

        /// <summary>
        /// require_item is "0" when there is no improvement; otherwise it holds chance and progress
        /// joined by '_', so "0.3_0.2" gives improveChance 0.3 and improveProgress 0.2. item_list
        /// uses ';' between entries and '_' inside them.
        /// </summary>
        public static void LoadDataBase()
        {
            refDataDic = new Dictionary<int, ResearchItem>();
            var reader = LocalDb.cur.ReadFullTable("research_list");
            while (reader.Read())
            {
                int id = reader.GetInt32(reader.GetOrdinal("id"));
                float research_speed = float.Parse(reader.GetString(reader.GetOrdinal("research_speed")));
                string require_item = reader.GetString(reader.GetOrdinal("require_item"));
                float improveChance = 0f;
                float improveProgress = 0f;
                if (require_item != "0")
                {
                    var improveSplit = require_item.Split('_');
                    improveChance = float.Parse(improveSplit[0]);
                    improveProgress = float.Parse(improveSplit[1]);
                }
                var improveItemList = IdCount.GetIdCountList(reader.GetString(reader.GetOrdinal("item_list")), ';', '_');
                int startMail = reader.GetInt32(reader.GetOrdinal("start_mail"));
                int endMail = reader.GetInt32(reader.GetOrdinal("end_mail"));

                refDataDic.Add(id, new ResearchItem(id, research_speed, improveChance, improveProgress
                    , improveItemList, startMail, endMail));
            }
        }

        public static void ClearData()
        {
            refDataDic = null;
        }

        /// <summary>
        /// Same precondition as ResearchChoice.GetRefData: the table must be loaded.
        /// </summary>
        public static ResearchItem GetRefData(int id)
        {
            if (refDataDic.ContainsKey(id))
            {
                return refDataDic[id];
            }
            return null;
        }

        public static List<ResearchItem> GetAllRefData()
        {
            return refDataDic.Values.ToList();
        }
    }
}

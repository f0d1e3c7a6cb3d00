/*
 * Tracks each mission through three lists: active (offered, not yet accepted), running (accepted)
 * and end (finished). Missions move between them as they are delivered, started, submitted,
 * failed, given up or closed. Each move also updates NPC head icons, scene-item links and a trace
 * list of at most three followed missions, then raises C# events and dispatches
 * "FreshMissionTrace" so listeners can redraw. Mission targets are created and advanced here, and
 * rewards are paid when a mission ends accomplished. Update polls delivery and submission
 * deadlines on a frame counter, and sleep events reset the daily order count and show
 * near-deadline tips. Serialize and Deserialize walk the same fields in the same fixed order, so a
 * change to one must be mirrored in the other.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ItemAsset;
using Cyrivan.ItemSystem;
using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;
using Cyrivan.ActorNs;
using Cyrivan.GuildRanking;
using Cyrivan.EventNs;
using Cyrivan.FeatureNs;
using Cyrivan.GameResPointNs;
using Cyrivan.TipsNs;
using RensaTia;
using Cyrivan;
using Cyrivan.ArchiveNs;

namespace Cyrivan.Missions
{
    /// <summary>
    /// These are the modules this class calls into: TimeManager for history timestamps, ActorMgr to
    /// find NPCs for icons, and SleepModule for the wake-up events subscribed in OnLoad.
    /// </summary>
    [ModuleRequire(typeof(TimeManager),typeof(ActorMgr),typeof(SleepModule))]
    public class MissionManager : ArchivableUpdatableModule<MissionManager>
    {
        #region InnerClass
        /// <summary>
        /// One icon request that ties a mission to an NPC. An NPC can hold several of these at
        /// once, and SetIndicatorValue reduces them to the single icon the actor shows.
        /// </summary>
        public class NpcMissionIcon
        {
            public int missionId;
            public int npcId;
            public MissionIconType type;

            /// <summary>
            /// Used by Deserialize, which creates an empty entry and then fills its three fields
            /// from the stream.
            /// </summary>
            public NpcMissionIcon()
            {
            }

            /// <summary>
            /// The arguments come as npcId then missionId. AddNpcMissionIcon takes them the other
            /// way round and swaps them when it calls this constructor.
            /// </summary>
            public NpcMissionIcon(int npcId, int missionId, MissionIconType type)
            {
                this.npcId = npcId;
                this.missionId = missionId;
                this.type = type;
            }

            /// <summary>
            /// Writes three 32-bit ints, 12 bytes in all, in the order missionId, npcId, type.
            /// Deserialize reads them back in exactly this order.
            /// </summary>
            public void Serialize(BinaryWriter w)
            {
                w.Write(this.missionId);
                w.Write(this.npcId);
                w.Write((int)this.type);
            }

            /// <summary>
            /// Must read in the same order Serialize writes. The stored int is cast back to
            /// MissionIconType as it is.
            /// </summary>
            public void Deserialize(BinaryReader r)
            {
                this.missionId = r.ReadInt32();
                this.npcId = r.ReadInt32();
                this.type = (MissionIconType)r.ReadInt32();
            }
        }

        /// <summary>
        /// Invoked by ShowMissionReceiveDialog with the mission's choosable content and the page
        /// type. The manager passes OnStartMission as OnAccept, so choosing an entry starts the
        /// mission with that entry's chooseIndex.
        /// </summary>
        public delegate void ShowContentDialogCallBack(List<MissionContentBrief> contentList, int pageType, Action<MissionContentBrief> OnAccept, Action OnCancel);
        public delegate void ShowUI(string title, string[] list, OnValueChange callBack);
        #endregion
        #region Public Property 

        /// <summary>
        /// Filled from the first int of the save in Deserialize and compared with
        /// MissionConstants.Version_HistoryRecordInsert to decide whether the loaded history needs
        /// sorting. Serialize does not write this field; it always writes the constant.
        /// </summary>
        public int recordVersion;

        /// <summary>
        /// Static mission definitions keyed by InstanceID. AddMissionBaseInfo fills it and keeps
        /// the first entry when an id repeats. OnInit clears it, and it is not written to the save.
        /// </summary>
        public Dictionary<int, MissionBaseInfo> allMissionBaseInfo = new Dictionary<int, MissionBaseInfo>();
        /// <summary>
        /// These three id lists are only ever appended to through AddRemovedMission,
        /// AddModifiedEndMission and AddModifiedRunningMission. OnInit clears removedMission and
        /// modifiedEndMission. None of the three is part of Serialize.
        /// </summary>
        public List<int> removedMission = new List<int>();
        public List<int> modifiedEndMission = new List<int>();
        public List<int> modifiedRunningMission = new List<int>();

        /// <summary>
        /// Order records saved and loaded as three count-prefixed blocks by SerializeOrderMission.
        /// GetOrderMission searches them in this order: recently delivered, running, recently
        /// submitted.
        /// </summary>
        public List<OrderMission> recentDeliverOrder = new List<OrderMission>();
        public List<OrderMission> runningOrder = new List<OrderMission>();
        public List<OrderMission> recentSubmitOrder = new List<OrderMission>();

        /// <summary>
        /// At runtime a mission object can sit in the end list and the active list at once, because
        /// DeliverMission re-offers the existing end-list instance without removing it from the end
        /// list. Deserialize rebuilds the same sharing.
        /// </summary>
        private List<Mission> m_missions_Actived = new List<Mission>();
        private List<Mission> m_missions_Running = new List<Mission>();
        private List<Mission> m_missions_End = new List<Mission>();

        /// <summary>
        /// Newest record first. AddMissionRecord inserts at index 0, and Deserialize re-sorts saves
        /// made before that rule, so Find returns the latest record for an id.
        /// </summary>
        public List<MissionHistoryRecord> HistoryRecord = new List<MissionHistoryRecord>();

        /// <summary>
        /// The cap on traced missions. ToggleTrace ignores new ids once traceList holds this many.
        /// </summary>
        public const int MaxMissionTraceCount = 3;
        /// <summary>
        /// Holds instance ids of running missions shown in the tracker. FreshTrace drops ids whose
        /// mission is no longer running.
        /// </summary>
        private List<int> traceList = new List<int>(MaxMissionTraceCount);//指的是instanceId

        /// <summary>
        /// Both levels start at 1. The commercial level rises through IncreaseOrderLevel(0) or
        /// UpdateCommercialOrderLevel, and the town level through IncreaseOrderLevel(1). The daily
        /// count rises in the id-based StartMission and resets in RefreshDay. Serialize writes the
        /// commercial level and the daily count but not townOrderLevel.
        /// </summary>
        public int commercialOrderLevel = 1;
        public int commercialOrderReceivedTodayCount = 0;
        public int townOrderLevel = 1;

        /// <summary>
        /// Set by outside code. When it is null, ShowMissionReceiveDialog with showDialog true
        /// opens nothing but still returns true.
        /// </summary>
        public ShowContentDialogCallBack ShowContentPanelCallBack;
        public ShowUI showPrePanel;
        /// <summary>
        /// NpcMissionIconList holds every pending icon entry, and duplicates are allowed.
        /// npcWithIcon remembers each NPC that has been given an icon, so RefreshAllNpcMissionIcon
        /// can clear NPCs whose entries are all gone. Both are saved.
        /// </summary>
        public List<NpcMissionIcon> NpcMissionIconList = new List<NpcMissionIcon>();
        public List<int> npcWithIcon = new List<int>();
        #endregion
        #region runntime Data

        /// <summary>
        /// OnActiveMissionEvent fires after a delivery and OnRegisterMissionEvent after a start.
        /// OnSubmitMissionEvent passes 1 for accomplished and 0 for failed or given up.
        /// OnClickedNPCWithMission fires from ClickNPCWithMission.
        /// </summary>
        public event Action<int> OnActiveMissionEvent;
        public event Action<int> OnRegisterMissionEvent;
        public event Action<int, int> OnSubmitMissionEvent;
        public event Action<int> OnDropMissionEvent;
        public event Action<int, int> OnClickedNPCWithMission;
        public event Action OnMissionTargetFresh;
        public event Action<int, int, int> OnMissionTargetStateChanged;

        /// <summary>
        /// Notifies the C# subscribers first, then dispatches the tracker message immediately. The
        /// next two helpers each do only one of these.
        /// </summary>
        public void DispatcherMissionTargetRefresh()
        {
            if (OnMissionTargetFresh != null)
            {
                OnMissionTargetFresh();
            }
            MessageManager.Instance.Dispatch("FreshMissionTrace", null, DispatchType.IMME);
        }
        /// <summary>
        /// Raises only the C# event and dispatches no message. The target-state setters below call
        /// it with the new state as an int.
        /// </summary>
        public void DispatcherMissionTargetStateChanged(int missionId,int targetId,int state)
        {
            if (OnMissionTargetStateChanged != null)
            {
                OnMissionTargetStateChanged(missionId, targetId, state);
            }
        }
        /// <summary>
        /// Dispatches only the tracker message. OnMissionTargetFresh subscribers are not notified.
        /// </summary>
        public void DispatcherMissionTargetChange()
        {  
            MessageManager.Instance.Dispatch("FreshMissionTrace", null, DispatchType.IMME);
        }

        

        /// <summary>
        /// Scratch field overwritten on every read of TracingMainMission. It holds nothing between
        /// reads.
        /// </summary>
        private Mission mainMission;

        public static MissionManager GetInstance { get { return Module<MissionManager>.Self; } }

        public List<int> TraceList { get { return traceList; } }

        /// <summary>
        /// Scans running missions and keeps the last one with IsMain in list order, or null if
        /// there is none. It does not consult traceList, so the result may be a mission that is not
        /// traced.
        /// </summary>
        public Mission TracingMainMission
        {
            get
            {
                mainMission = null;
                foreach (var m in m_missions_Running)
                {
                    if (m.IsMain)
                    {
                        mainMission = m;
                    }
                }
                return mainMission;
            }
        }

        #endregion

        /// <summary>
        /// Resets the per-save state: the three mission lists, history, traces, order counters and
        /// icons. It then dispatches a refresh so listeners see the empty state. The three
        /// OrderMission lists are not reset here.
        /// </summary>
        private void InitSaveData()
        {            
            m_missions_Actived.Clear();
            m_missions_Running.Clear();            
            m_missions_End.Clear();

            HistoryRecord.Clear();

            traceList.Clear();
            commercialOrderLevel = 1;
            commercialOrderReceivedTodayCount = 0;
            townOrderLevel = 1;
            NpcMissionIconList.Clear();
            npcWithIcon.Clear();
            GetInstance.DispatcherMissionTargetRefresh();
        }

        /// <summary>
        /// These getters return the live lists, not copies. Adding or removing through them skips
        /// the icon, trace and event updates that the manager's own methods perform.
        /// </summary>
        public List<Mission> GetMissionActived()
        {
            return m_missions_Actived;
        }

        public List<Mission> GetMissionRunning()
        {
            return m_missions_Running;
        }

        public List<Mission> GetMissionEnd()
        {
            return m_missions_End;
        }

        /// <summary>
        /// Checks only the end list, by InstanceID and a positive accomplishedTimes.
        /// MissionWasAccomplish instead looks at the newest history record, so the two can disagree
        /// after a later failure.
        /// </summary>
        public bool HasAccomplishedMission(int missionId)
        {
            if(m_missions_End.Find(it=>it.InstanceID == missionId && it.accomplishedTimes >0) != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads reward data and hooks two sleep events: RefreshDay, which zeroes the daily order
        /// count, and CheckMissionNearlyOver, which shows near-deadline tips.
        /// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();
            MissionRewards.LoadDataBase();
            Module<SleepModule>.Self.PlayerWakeUpBeforeArchiveEvent += RefreshDay;
            Module<SleepModule>.Self.WakeUpScreenMaskFinishedEvent += CheckMissionNearlyOver;
        }

        /// <summary>
        /// Static definitions are cleared before InitSaveData resets the save-bound lists.
        /// FreshTrace then runs on the emptied trace list and dispatches the tracker message.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();
            recordVersion = 0;
            allMissionBaseInfo.Clear();
            removedMission.Clear();
            modifiedEndMission.Clear();
            InitSaveData();
            FreshTrace();
        }

        /// <summary>
        /// Stops tracing the current target of every running mission. A null mission or a null
        /// current target is logged and skipped, so one broken entry does not stop the rest.
        /// </summary>
        protected override void OnTerminate()
        {
            base.OnTerminate();
            foreach (var m in m_missions_Running)
            {
                if (m == null)
                {
                    Debug.LogError("mission null");
                    continue;
                }
                if(m.curTarget == null)
                {
                    Debug.LogError("curTarget null! "+m.InstanceID+" "+TextMgr.GetStr(m.MissionShowName));
                    continue;
                }
                m.curTarget.EndTrace();
            }
        }

        /// <summary>
        /// Clears reward data and unhooks RefreshDay, undoing part of OnLoad.
        /// </summary>
        protected override void OnRelease()
        {
            base.OnRelease();
            MissionRewards.ClearData();
            Module<SleepModule>.Self.PlayerWakeUpBeforeArchiveEvent -= RefreshDay;
        }

        /// <summary>
        /// counter goes 1 to 10 and then wraps. The deadline checks are spread so each runs once
        /// per ten Update calls, five calls apart.
        /// </summary>
        int counter = 0;
        protected override void Update()
        {           
            counter++;
            // For example, the delivery check runs on calls 5, 15 and 25, and the submission check
            // on calls 10, 20 and 30, where the counter is reset to 0.
            if (counter % 10 == 5)
            {
                CheckMissionDeliverTimeLimit();
            }
            if (counter % 10 == 0)
            {               
                CheckMissionSubmitTimeLimit();
                counter = 0;
            }
        }

        /// <summary>
        /// ParseProperties runs before the duplicate check, so a rejected duplicate is still parsed
        /// but not stored. The first definition registered for an InstanceID wins, and null input
        /// is ignored.
        /// </summary>
        public void AddMissionBaseInfo(MissionBaseInfo mbi)
        {
            if (mbi != null)
            {
                mbi.ParseProperties();
                if (!allMissionBaseInfo.ContainsKey(mbi.InstanceID))
                {
                    allMissionBaseInfo[mbi.InstanceID] = mbi;
                }
                else
                {
                    Debug.LogError("repeat mission Instance: "+mbi.InstanceID);
                }
            }
        }

        /// <summary>
        /// Enumerable.First throws InvalidOperationException when no definition has this MissionNO.
        /// When several match, the first in dictionary enumeration order is returned.
        /// </summary>
        public MissionBaseInfo GetmissionBaseInfoByMissionNo(int MissionNo)
        {
            return allMissionBaseInfo.Values.First(it => it.MissionNO == MissionNo);
        }

        /// <summary>
        /// Returns null for an unknown instance id instead of throwing.
        /// </summary>
        public MissionBaseInfo GetmissionBaseInfo(int instanceId)
        {
            if (allMissionBaseInfo.ContainsKey(instanceId))
            {
                return allMissionBaseInfo[instanceId];
            }
            return null;
        }

        /// <summary>
        /// Returns the mission's own reward object, not a copy. SubmitMissionReward can change its
        /// Reputation in place.
        /// </summary>
        public MissionRewards GetMissionRewardData(Mission m)
        {
            return m.m_missionRewards;
        }

        /// <summary>
        /// Each entry has money before '&amp;' and an item list after it, which
        /// IdCount.GetIdCountList splits on ',' and '_'. Only the first entry decides whether there
        /// are rewards at all: an empty list, "-1" or no '&amp;' returns null, not an empty list.
        /// Money goes through int.Parse, which throws on text that is not a number.
        /// </summary>
        public static List<MissionRewards> ParseRewardStr(List<string> rewardStr)
        {
            if (rewardStr.Count == 0||rewardStr[0] == "-1" || !rewardStr[0].Contains("&"))
            {
                return null;
            }
            List<MissionRewards> rewardList = new List<MissionRewards>();
            for (int i = 0; i < rewardStr.Count; i++)
            {
                string[] strs = rewardStr[i].Split('&');
                MissionRewards reward = new MissionRewards();                
                reward.Money = int.Parse(strs[0].Trim());                
                reward.ItemList = IdCount.GetIdCountList(strs[1].Trim(), ',', '_');
                // Walks backwards so RemoveAt does not shift an unchecked item into the current
                // index. Items with unknown ids are logged and dropped while the rest of the
                // reward is kept.
                for(int j = reward.ItemList.Count-1;j>=0;j--)
                {
                    if(Module<ItemDataMgr>.Self.GetItemBaseData(reward.ItemList[j].id) == null)
                    {
                        Debug.LogError("reward id is error! "+reward.ItemList[j].id);
                        reward.ItemList.RemoveAt(j);
                    }
                }
                rewardList.Add(reward);
            }
            return rewardList;
        }

        /// <summary>
        /// Uses the same no-reward test and entry parsing as ParseRewardStr, but returns false at
        /// the first unknown item id instead of dropping it. Input that means "no rewards" counts
        /// as valid and returns true.
        /// </summary>
        public static bool CheckRewardStrItemExist(List<string> rewardStr)
        {
            if(rewardStr.Count == 0 || rewardStr[0] == "-1" || !rewardStr[0].Contains("&"))
            {
                return true;
            }
            for (int i = 0; i < rewardStr.Count; i++)
            {
                string[] strs = rewardStr[i].Split('&');
                MissionRewards reward = new MissionRewards();
                reward.Money = int.Parse(strs[0].Trim());
                reward.ItemList = IdCount.GetIdCountList(strs[1].Trim(), ',', '_');
                foreach( var item in reward.ItemList)
                {
                    if (Module<ItemDataMgr>.Self.GetItemBaseData(item.id) == null)
                    {
                        Debug.LogError("reward id is error! " + item.id);
                        return false;
                    }
                }                
            }
            return true;
        }

        /// <summary>
        /// 0 means commercial and 1 means town. Any other value changes nothing.
        /// </summary>
        public void IncreaseOrderLevel(int orderType)
        {
            if (orderType == 0)
            {
                commercialOrderLevel += 1;
            }
            if (orderType == 1)
            {
                townOrderLevel += 1;
            }
        }

        /// <summary>
        /// Only active, not yet accepted missions of the group are closed. FindAll takes a copy
        /// first, because CloseMission removes from m_missions_Actived and removing from the list
        /// being enumerated would throw.
        /// </summary>
        public void CloseCurrentDeliveredOrder(int orderType)
        {
            if (orderType == 0 || orderType == 1)
            {
                List<Mission> l = m_missions_Actived.FindAll(it => (int)it.groupType == orderType);
                foreach (var order in l)
                {
                    CloseMission(order);
                }
            }
        }

        /// <summary>
        /// Picks up to maxCount deliverable ids at the current level for the order type and queues
        /// them on the story script manager. When nothing is available, it logs the type, count and
        /// both levels.
        /// </summary>
        public void RunOrderMission(int orderType,int maxCount)
        {
            List<int> missionIds = GetInstance.GetCanDeliverMission(orderType,maxCount);
            if (missionIds == null || missionIds.Count == 0)
            {
                Debug.LogError("No order Mission Can Run: "+orderType+","+maxCount+", commercialLevel: "+GetInstance.commercialOrderLevel +", townOrderLevel: "+GetInstance.townOrderLevel);
            }                        
            Module<Ccc.Story>.Self.ScriptMgr.AddListToLoadList(missionIds);
            Debug.Log("run mission: "+missionIds);
        }

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an unknown id. This overload
        /// passes maxCount last to DeliverMission.
        /// </summary>
        public void DeliverMultiContentMission(int missionId,int maxCount, int receiveLimitTimeMode, string receiveLimitTime, int submitLimitTimeMode, string submitTimeLimit)
        {
            MissionBaseInfo mbi = allMissionBaseInfo[missionId];
            DeliverMission(mbi, receiveLimitTimeMode, receiveLimitTime, submitLimitTimeMode, submitTimeLimit,maxCount);
        }

        /// <summary>
        /// One Random is shared by every board placement in the batch, and a new one is created
        /// only when the caller gives none. Each order is wrapped in a new Mission built from its
        /// deadline as a string, offered, and then pinned to the mission board.
        /// </summary>
        public void DeliverOrderMission(List<OrderMission> orderList, System.Random rand = null)
        {
            if (rand == null)
            {
                rand = new System.Random();
            }
            foreach (var order in orderList)
            {
                Mission mission = new Mission(order, order.deadline.ToString());
                DeliverMission(mission);
                Module<SceneItemManager>.Self.AddMissionToMissionBoard(mission, rand);
            }
        }

        /// <summary>
        /// Promotes the commercial level once ten end-list missions of group type 0 belong to the
        /// current level. For example, at level 2 with ten such missions it becomes 3. EndMission
        /// keeps at most one end entry per MissionId, so repeats of one mission do not add up.
        /// </summary>
        public void UpdateCommercialOrderLevel()
        {
            List<Mission> accomplishedOrders = m_missions_End.FindAll(it => it.groupType == 0 && it.groupId == commercialOrderLevel);
            if (accomplishedOrders.Count >= 10)
            {
                commercialOrderLevel++;
            }
        }

        public void RefreshDay()
        {
            commercialOrderReceivedTodayCount = 0;
        }

        /// <summary>
        /// Copies matching active missions into a new array, so the caller can keep it while the
        /// lists change.
        /// </summary>
        public Mission[] GetActivedMissionByNPC(int npcId)
        {
            List<Mission> npcMissions = new List<Mission>();
            foreach (Mission m in m_missions_Actived)
            {
                if (m.MissionReceiveNPC == npcId)
                {
                    npcMissions.Add(m);
                }
            }
            return npcMissions.ToArray();
        }

        /// <summary>
        /// A mission matches only if it has a receive scene item with both the same type and the
        /// same id.
        /// </summary>
        public Mission[] GetActivedMissionBySceneItem(SceneItemType siType,int siId)
        {
            List<Mission> siMissions = new List<Mission>();
            foreach (Mission m in m_missions_Actived)
            {
                if (m.receiveSceneItem !=null && m.receiveSceneItem.type == siType && m.receiveSceneItem.id == siId)
                {
                    siMissions.Add(m);
                }
            }
            return siMissions.ToArray();
        }

        /// <summary>
        /// Looks only at each running mission's current target. A mission matches when that target
        /// is marked submittable and its submitNpc equals npcId; null missions and null targets are
        /// logged and skipped.
        /// </summary>
        public Mission[] GetCansubmitTargetMissionByNpc(int npcId)
        {
            List<Mission> missions = new List<Mission>();
            foreach(Mission m in m_missions_Running)
            {
                if(m == null)
                {
                    Debug.LogError("mission null! "+npcId);
                    continue;
                }
                if(m.curTarget == null)
                {
                    Debug.LogError("curTarget is null! missionId: "+m.MissionId+" npc: "+npcId);
                    continue;
                }
                if (m.curTarget.canSubmit && m.curTarget.submitNpc == npcId)
                {
                    missions.Add(m);
                }
            }            
            return missions.ToArray();
        }

        /// <summary>
        /// Returns true if at least one active entry with the id was removed. Icons and scene items
        /// are left untouched.
        /// </summary>
        public bool RemoveActiveMission(int missionId)
        {
            return m_missions_Actived.RemoveAll(it => it.InstanceID == missionId) > 0;
        }

        /// <summary>
        /// Does nothing if the mission is already running. A mission that has ended before reuses
        /// its end-list object with freshly randomised content; otherwise a new Mission is built
        /// from the definition. Any older active copy is replaced, so the id appears once in the
        /// active list.
        /// </summary>
        public void DeliverMission(MissionBaseInfo mbi, int receiveLimitTimeMode, string receiveLimitTime, int submitLimitTimeMode, string submitTimeLimit,int maxCount = 1)
        {
            if (m_missions_Running.Find(it=>it.InstanceID == mbi.InstanceID) != null)
            {
                return;
            }
            Mission m = m_missions_End.Find(it => it.InstanceID == mbi.InstanceID);        
            if (m!=null)
            {
                m.RefreshRandomContent(receiveLimitTimeMode, receiveLimitTime, submitLimitTimeMode, submitTimeLimit, maxCount);
            }
            else
            {
                m = new Mission(mbi, receiveLimitTimeMode, receiveLimitTime, submitLimitTimeMode, submitTimeLimit,maxCount);
            }          
            // Example: a mission accomplished earlier stays in the end list. Delivering it again
            // puts that same object into the active list too, so it shows in both until it is
            // started.
            m_missions_Actived.RemoveAll(it => it.InstanceID == mbi.InstanceID);
            m_missions_Actived.Add(m);
            m.State = MissionState.Active;
            if (OnActiveMissionEvent != null)
            {
                OnActiveMissionEvent(m.InstanceID);
            }           
            AddReceiveMissionIcon(m);
        }


        /// <summary>
        /// Same flow as the definition-based overload. When the id has ended before, the passed-in
        /// object is not used and the end-list instance is refreshed and offered instead.
        /// </summary>
        public void DeliverMission(Mission m, int maxCount = 1)
        {
            if (m_missions_Running.Find(it => it.InstanceID == m.InstanceID) != null)
            {
                return;
            }
            Mission history = m_missions_End.Find(it => it.InstanceID == m.InstanceID);
            if (history != null)
            {
                history.RefreshRandomContent(maxCount);
            }
            else
            {
                history = m;
            }
            m_missions_Actived.RemoveAll(it => it.InstanceID == m.InstanceID);
            m_missions_Actived.Add(history);
            history.State = MissionState.Active;
            if (OnActiveMissionEvent != null)
            {
                OnActiveMissionEvent(history.InstanceID);
            }
            AddReceiveMissionIcon(history);
        }
        

        /// <summary>
        /// Works only for active missions and scene items that SceneItemManager reports as
        /// existing. An existing receiveSceneItem is updated in place rather than replaced. Each
        /// failure is logged and returns false.
        /// </summary>
        public bool AddMissionToSceneItem(int missionId,int type, int id)
        {
            Mission m = m_missions_Actived.Find(it => it.InstanceID == missionId);
            if (m != null)
            {
                if (Module<SceneItemManager>.Self.CheckExist((SceneItemType)type, id, false))
                {
                    if (m.receiveSceneItem != null)
                    {
                        m.receiveSceneItem.id = id;
                        m.receiveSceneItem.type = (SceneItemType)type;
                    }
                    else
                    {
                        m.receiveSceneItem = new SceneItemIdentity((SceneItemType)type, id);
                    }
                    Module<SceneItemManager>.Self.AddMissionToSceneItem((SceneItemType)type, id, m);
                    return true;
                }
                else
                {
                    Debug.LogError("AddMissionToSceneItem----SceneItem not exist :" + (SceneItemType)type + id);
                    return false;
                }
            }
            Debug.LogError("AddMissionToSceneItem----mission null:" + missionId);
            return false;
        }

        /// <summary>
        /// Order type 1 uses the town level and 0 the commercial level; any other type returns
        /// null. Definitions are filtered by group type and level, then RandomPickMissionCanDeliver
        /// removes active or running ones and picks at random.
        /// </summary>
        public List<int> GetCanDeliverMission(int orderType,int maxCount)
        {
            int orderLevel = 0;
            if (orderType == 1)
            {
                orderLevel = townOrderLevel;
            }
            else if (orderType == 0)
            {
                orderLevel = commercialOrderLevel;
            }
            else
            {
                return null;
            }
            List<MissionBaseInfo> missions = allMissionBaseInfo.Values.ToList().FindAll(it => (int)it.GroupType == orderType && it.GroupId == orderLevel);
            List<MissionBaseInfo> canRunCommerialOrders = RandomPickMissionCanDeliver(missions, maxCount);
            return canRunCommerialOrders.Select(it=>it.InstanceID).ToList();
        }

        public void DeliverGroupMission(int groupId,int maxCount, int receiveLimitTimeMode, string receiveLimitTime, int submitLimitTimeMode, string submitTimeLimit, bool exclusive = false)
        {
            
        }


        /// <summary>
        /// With showDialog false, the mission starts at once with choice slot 0 through the Mission
        /// overload, which skips CheckCanReceive and the daily order count. With showDialog true,
        /// the content panel callback receives the choices. Both paths return true whenever the
        /// mission is active.
        /// </summary>
        public bool ShowMissionReceiveDialog(int missionId,int typeid = 1,bool showDialog = false)
        {
            Mission m = m_missions_Actived.Find(it => it.InstanceID == missionId);
            if (m != null)
            {
                if (!showDialog)
                {
                    StartMission(m);
                    return true;
                }
                if (ShowContentPanelCallBack != null)
                {
                    ShowContentPanelCallBack(m.choosableContent,typeid, OnStartMission, OnCancel);
                }
                return true;
            }
            Debug.Log("ShowMissionReceiveDialog: no active mission " + missionId);
            return false;
        }

        /// <summary>
        /// Searches active, then running, then end, and stops at the first list that holds the id.
        /// Returns null if the mission is unknown or none of its choosable content has that
        /// chooseIndex.
        /// </summary>
        public MissionContentBrief GetContentBrief(int missionId,int chooseIndex)
        {
            Mission m = m_missions_Actived.Find(it => it.InstanceID == missionId);
            if (m == null)
            {
                m = m_missions_Running.Find(it => it.InstanceID == missionId);
            }
            if (m == null)
            {
                m = m_missions_End.Find(it => it.InstanceID == missionId);
            }
            if (m != null)
            {
                return m.choosableContent.Find(it => it.chooseIndex == chooseIndex);
            }          
            return null;
        }

        /// <summary>
        /// Accept handler for the content panel. It starts by id, so CheckCanReceive runs and can
        /// refuse with a dialog.
        /// </summary>
        public void OnStartMission(MissionContentBrief mcb)
        {
            StartMission(mcb.missionId, mcb.chooseIndex, null);
        }

        public void OnCancel()
        {

        }

        /// <summary>
        /// Returns an empty string when the mission is not in the active list.
        /// </summary>
        public string GetMissionPreTalk(int missionId)
        {
            Mission m = m_missions_Actived.Find(it => it.InstanceID == missionId);
            if (m != null)
            {
                return m.PreTalk;
            }

            return string.Empty;
        }

        public void ClickNPCWithMission(int npcID,int instanceId)
        {
            if(OnClickedNPCWithMission != null)
            {
                OnClickedNPCWithMission(npcID, instanceId);
            }
        }

        /// <summary>
        /// Starts a mission without CheckCanReceive. index is a display slot, mapped through
        /// m_randomChoosableIndex to the content index that is stored. The mission is added to
        /// running before ToggleTrace, which looks the mission up in the running list.
        /// </summary>
        public bool StartMission(Mission mission,int index = 0)
        {
            if (m_missions_Running.Find(it => it.InstanceID == mission.InstanceID) == null)
            {
                mission.randomPickIndex = mission.m_randomChoosableIndex[index];//存储选择的任务内容
                m_missions_Running.Add(mission);
                mission.State = MissionState.Running;
                mission.InitSubmitTimeLimit();
                m_missions_Actived.RemoveAll(it => it.InstanceID == mission.InstanceID);//完成接取后从active任务删除
                if (OnRegisterMissionEvent != null)
                {
                    OnRegisterMissionEvent(mission.InstanceID);
                }                
                RemoveExclusiveMission(mission);
                RemoveReceiveMissionIconAndSceneItem(mission);
                ToggleTrace(mission.InstanceID);
                MessageManager.Instance.Dispatch("FreshMissionTrace", null, DispatchType.IMME);
                // Order missions are detected here through MissionProcessManager. Unlike the
                // id-based overload, this path does not raise commercialOrderReceivedTodayCount.
                if (Module<MissionProcessManager>.Self.IsOrderMission(mission.InstanceID))
                {
                    Module<MissionProcessManager>.Self.StartOrderMission(mission);
                }                                
                return true;
            }
            return false;
        }

        /// <summary>
        /// Goes through CheckCanReceive first, which may show a refusal dialog and return false.
        /// chooseIndex is stored as given, without the m_randomChoosableIndex mapping the other
        /// overload applies.
        /// </summary>
        public bool StartMission(int instanceId, int chooseIndex, Action<int> segmentCallBack = null)
        {
            if (CheckCanReceive(instanceId, segmentCallBack))
            {
                Mission mission = m_missions_Actived.Find(it => it.InstanceID == instanceId);
                if (mission == null)
                {
                    Debug.LogError("任务未发布");
                    return false;
                }
                mission.randomPickIndex = chooseIndex;//存储选择的任务内容
                m_missions_Running.Add(mission);
                // This counter feeds the daily limit in CheckCanReceive. For example, with a limit
                // of 2 and two orders already taken today, a third order is refused.
                if (mission.IsOrderMission)
                {
                    commercialOrderReceivedTodayCount++;
                }
                mission.State = MissionState.Running;
                mission.InitSubmitTimeLimit();
                m_missions_Actived.RemoveAll(it => it.InstanceID == mission.InstanceID);//完成接取后从active任务删除
                if (OnRegisterMissionEvent != null)
                {
                    OnRegisterMissionEvent(mission.InstanceID);
                }
                RemoveExclusiveMission(mission);
                RemoveReceiveMissionIconAndSceneItem(mission);
                ToggleTrace(mission.InstanceID);
                MessageManager.Instance.Dispatch("FreshMissionTrace", null, DispatchType.IMME);
                if (mission.IsOrderMission)
                {
                    Module<MissionProcessManager>.Self.StartOrderMission(mission);
                }                                 
                return true;
            }
            return false;
        }

        public void RemoveExclusiveMission(Mission m)
        {
        }

        public void ShowMissionNearlyOvertips(Mission m)
        {
            // failedreason and MissionShowName are both text ids. TextMgr resolves them before the
            // name is formatted into the tip.
            string text = string.Format(TextMgr.GetStr(MissionConstants.NearlyClose_tips), TextMgr.GetStr(m.MissionShowName));
            Singleton<TipsMgr>.Instance.Send(new object[] { text, TipsType.Image, MessageUITipImageAssets.ImageType.MissionNearlyOutOfDate });
        }

        public void ShowMissionFailedTips(Mission m, int failedreason)
        {
            string text = string.Format(TextMgr.GetStr(failedreason), TextMgr.GetStr(m.MissionShowName));
            Singleton<TipsMgr>.Instance.Send(new object[] { text, TipsType.Image, MessageUITipImageAssets.ImageType.MissionFailed });
        }

        private void CheckMissionNearlyOver()
        {
            // Runs when the wake-up screen mask finishes. It shows one tip per running mission
            // whose CheckNearlyOver reports true.
            IEnumerable<Mission> nearlyOver = m_missions_Running.FindAll(it => it.CheckNearlyOver());
            foreach (var m in nearlyOver)
            {
                ShowMissionNearlyOvertips(m);
            }
        }

        public void CheckMissionDeliverTimeLimit()
        {
            // FindAll snapshots the expired missions first, because CloseMission removes them from
            // m_missions_Actived.
            IEnumerable<Mission> l = m_missions_Actived.FindAll(it => it.CheckDeliverOver());
            foreach (Mission m in l)
            {
                CloseMission(m);
            }
        }

        public void CheckMissionSubmitTimeLimit()
        {
            // Snapshot first, because FailMission removes each mission from m_missions_Running
            // during the loop.
            IEnumerable<Mission> l = m_missions_Running.FindAll(it => it.CheckSubmitOver());
            foreach (Mission m in l)
            {
                FailMission(m.InstanceID);
            }
        }

        //提交或失败
        public bool SetMissionState(int instanceId,int state)
        {
            // Only sets State; no list membership changes. The lists are searched active, end,
            // then running, so a mission present in both end and active is found in active first.
            // Unknown ids log an error and return false.
            Mission mission = m_missions_Actived.Find(it => it.InstanceID == instanceId);
            if (mission != null)
            {
                mission.State = (MissionState)state;
                return true;
            }
            mission = m_missions_End.Find(it => it.InstanceID == instanceId);
            if(mission != null)
            {
                mission.State = (MissionState)state;
                return true;
            }
            mission = m_missions_Running.Find(it => it.InstanceID == instanceId);
            if (mission != null)
            {
                mission.State = (MissionState)state;
                return true;
            }
            Debug.LogError("Submit Mission Failed!No Mision in running with this ID! instanceId:" + instanceId);
            return false;
        }

        /// <summary>
        /// Only running missions can be submitted. EndMission moves the mission and pays its
        /// rewards. Then the event fires with 1, the tracker refreshes, and DoAccomplishMission
        /// applies any per-mission effect.
        /// </summary>
        public bool SubmitMission(int instanceId)
        {
            Mission mission = m_missions_Running.Find(it => it.InstanceID == instanceId);
            if (mission != null)
            {
                EndMission(mission, MissionEndResult.Accomplished);
                if (OnSubmitMissionEvent != null)
                {
                    OnSubmitMissionEvent(mission.InstanceID, 1);
                }
                MessageManager.Instance.Dispatch("FreshMissionTrace", null, DispatchType.IMME);
                //mission accomplished do something
                DoAccomplishMission(mission.InstanceID);
                return true;
            }
            Debug.LogError("Submit Mission Failed!No Mision in running with this ID! instanceId:" + instanceId);
            return false;
        }

        /// <summary>
        /// Same flow as SubmitMission, with a Failed result and no reward. Script missions also
        /// have their scripts closed as failed. The event fires with 0.
        /// </summary>
        public bool FailMission(int instanceId,int failedReason = MissionConstants.FailedMission_tips)
        {
            Mission mission = m_missions_Running.Find(it => it.InstanceID == instanceId);
            if (mission != null)
            {
                EndMission(mission, MissionEndResult.Failed);
                ShowMissionFailedTips(mission, failedReason);
                if (Module<MissionProcessManager>.Self.IsScriptMission(instanceId))
                {
                    EndMissionScript(instanceId, MiraFen.PsScript.EResult.Failed);
                }
                if (OnSubmitMissionEvent != null)
                {
                    OnSubmitMissionEvent(mission.InstanceID, 0);
                }
                MessageManager.Instance.Dispatch("FreshMissionTrace", null, DispatchType.IMME);
                return true;
            }
            Debug.LogError("Fail Mission Failed!No Mision in running with this ID! instanceId:" + instanceId);
            return false;
        }

        /// <summary>
        /// Identical to FailMission except for the GiveUp result and the fixed give-up tip text.
        /// </summary>
        public bool GiveUpMission(int instanceId)
        {
            Mission mission = m_missions_Running.Find(it => it.InstanceID == instanceId);
            if (mission != null)
            {
                EndMission(mission, MissionEndResult.GiveUp);
                ShowMissionFailedTips(mission, MissionConstants.GiveUpFailedMission_tips);
                if (Module<MissionProcessManager>.Self.IsScriptMission(instanceId))
                {
                    EndMissionScript(instanceId, MiraFen.PsScript.EResult.Failed);
                }
                if (OnSubmitMissionEvent != null)
                {
                    OnSubmitMissionEvent(mission.InstanceID, 0);
                }
                MessageManager.Instance.Dispatch("FreshMissionTrace", null, DispatchType.IMME);
                return true;
            }
            Debug.LogError("Fail Mission Failed!No Mision in running with this ID! instanceId:" + instanceId);
            return false;
        }

        private void EndMission(Mission mission,MissionEndResult result)
        {
            //move to end mission and remove from Running
            List<Mission> oldEndMission = m_missions_End.FindAll(it => it.MissionId == mission.MissionId);
            // The end list keeps one entry per MissionId. With no entry yet, the mission is added
            // unless it is an order mission. With existing entries, all but this same object are
            // removed, so the mission stays in the end list only if it was already one of them,
            // which is the case for an instance reused by DeliverMission.
            if (oldEndMission.Count == 0)
            {
                if (!Module<MissionProcessManager>.Self.IsOrderMission(mission.InstanceID))
                {
                    m_missions_End.Add(mission);
                }
            }
            else
            {
                m_missions_End.RemoveAll(it => oldEndMission.Contains(it) && it != mission);
            }
            // The mission's own end handling runs before State and the counters change. Give-ups
            // increment failedTimes as well, which GetMissionEndTimes relies on.
            mission.EndMission(result);
            switch (result)
            {
                case MissionEndResult.Accomplished:
                    mission.State = MissionState.Accomplished;
                    mission.accomplishedTimes++;
                    SubmitMissionReward(mission.m_missionRewards);
                    break;
                case MissionEndResult.Failed:
                    mission.failedTimes++;                   
                    mission.State = MissionState.Failed;
                    break;
                case MissionEndResult.GiveUp:                    
                    mission.failedTimes++;
                    mission.State = MissionState.GiveUp;
                    break;
                default:
                    Debug.LogError("End Mission Without State! instanceId:" + mission.InstanceID);
                    break;
            }            
            // Removal from running must come before FreshTrace, which drops traced ids that are no
            // longer in the running list.
            m_missions_Running.Remove(mission);

            // History, icons, scene-item links and order bookkeeping are all updated before the
            // trace refresh at the end.
            AddMissionRecord(mission, result);
            RemoveMissionRelatedFromAllNpcAndSceneItem(mission);
            if (Module<MissionProcessManager>.Self.IsOrderMission(mission.InstanceID))
            {
                Module<MissionProcessManager>.Self.EndOrderMission(mission.InstanceID, result);
            }
            FreshTrace();
        }

        public void AddMissionRecord(Mission mission, MissionEndResult endResult)
        {
            // Stamps the record with the game clock in ticks. Inserting at 0 keeps HistoryRecord
            // newest first.
            MissionHistoryRecord record = new MissionHistoryRecord(mission, endResult, Module<TimeManager>.Self.DateTime.Ticks);
            HistoryRecord.Insert(0, record);
        }

        public bool CloseMission(int missionId)
        {
            // Looks in active first, then running. Returns false only when the id is in neither
            // list.
            Mission mission = m_missions_Actived.Find(it => it.InstanceID == missionId);
            if (mission == null)
            {
                mission = m_missions_Running.Find(it => it.InstanceID == missionId);
            }
            if (mission != null)
            {
                return CloseMission(mission);
            }          
            return false;
        }

        /// <summary>
        /// Drops the mission without an end result: no history record, no end-list entry and no
        /// submit event. List.Remove ignores a list that does not hold it, so one call clears
        /// whichever list does. Always returns true.
        /// </summary>
        public bool CloseMission(Mission m)
        {
            m_missions_Running.Remove(m);
            m_missions_Actived.Remove(m);
            if (Module<MissionProcessManager>.Self.IsScriptMission(m.InstanceID))
            {
                EndMissionScript(m.InstanceID, MiraFen.PsScript.EResult.Failed);
            }
            RemoveMissionRelatedFromAllNpcAndSceneItem(m);
            MessageManager.Instance.Dispatch("FreshMissionTrace", null, DispatchType.IMME);
            return true;
        }

        public void EndStartMissionScript(int instanceId, MiraFen.PsScript.EResult eResult = MiraFen.PsScript.EResult.Accomplished)
        {
            // Closes the script registered under this instance id.
            EndScript(instanceId, eResult);
        }

        //结束运行脚本
        public void EndRunMissionScript(int instanceId, MiraFen.PsScript.EResult  eResult= MiraFen.PsScript.EResult.Accomplished)
        {
            // Looks up this mission's MissionNO, subtracts MissionConstants.StartRunDist, and
            // closes the script of the mission with that number. Nothing is closed if no
            // definition has the lower number.
            int missionNo = allMissionBaseInfo.Values.ToList().Find(it=>it.InstanceID == instanceId).MissionNO;
            MissionBaseInfo mbi = allMissionBaseInfo.Values.ToList().Find(it => it.MissionNO == missionNo - MissionConstants.StartRunDist);
            if (mbi != null)
            {
                EndScript(mbi.InstanceID, eResult);
            }
        }

        public void EndMissionScript(int instanceId, MiraFen.PsScript.EResult eResult = MiraFen.PsScript.EResult.Accomplished)
        {
            // Closes the mission's own script and then the paired script found through the
            // StartRunDist offset, both with the same result.
            EndStartMissionScript(instanceId, eResult);
            EndRunMissionScript(instanceId, eResult);
        }

        public void EndScript(int instanceId, MiraFen.PsScript.EResult eResult = MiraFen.PsScript.EResult.Accomplished)
        {
            // Forwards to the story script manager, which is keyed by instance id.
            Module<Ccc.Story>.Self.ScriptMgr.CloseScript(instanceId, eResult);
        }       

        public bool MissionWasAccomplish(int id)
        {
            // HistoryRecord is newest first, so this checks only the latest ending of the mission.
            // For example, a mission accomplished once and later failed returns false.
            MissionHistoryRecord record = HistoryRecord.Find(it => it.InstanceId == id);
            return record != null && record.endResult == MissionEndResult.Accomplished;
        }

        //移除道具 用于交出任务时要扣除道具
        public void RemovePlayerItemByTarget(int missionId, int targetId)
        {
            // Only acts when the target is a MissionTargetGetItem of a running mission. Every
            // entry in generalArgs is removed from the bag in its listed count.
            Mission mission = m_missions_Running.Find(it => it.InstanceID == missionId);
            if (mission != null)
            {
                MissionTargetBase mta = mission.MissionTargetList.Find(it => it.targetId == targetId);
                MissionTargetGetItem mtgi = mta as MissionTargetGetItem;
                if (mtgi != null)
                {
                    foreach(var item in mtgi.generalArgs)
                    {
                        Module<Cyrivan.Player>.Self.bag.RemoveItem(item.id, item.count);
                    }
                }
            }
        }
        

        //接取任务时NPC头顶的Icon:分主线支线
        public void AddReceiveMissionIcon(Mission mission)
        {
            // Missions with no receive NPC (id 0 or less) get no icon. Main missions get the
            // main-receive type and all others the side-receive type.
            if (mission.MissionReceiveNPC > 0)
            {
                if (mission.IsMain)
                {
                    AddNpcMissionIcon(mission.InstanceID,mission.MissionReceiveNPC, MissionIconType.MainReceive);
                }
                else
                {
                    AddNpcMissionIcon(mission.InstanceID, mission.MissionReceiveNPC, MissionIconType.SideReceive);
                }
            }
        }
        //接取任务时NPC头顶的Icon:分主线支线
        public void RemoveReceiveMissionIconAndSceneItem(Mission mission)
        {
            // Removes the receive icon added by AddReceiveMissionIcon and detaches the mission
            // from its receive scene item. Both happen when a mission is started.
            if (mission.MissionReceiveNPC > 0)
            {
                if (mission.IsMain)
                {
                    RemoveNpcMissionIcon(mission.InstanceID,mission.MissionReceiveNPC, MissionIconType.MainReceive);
                }
                else
                {
                    RemoveNpcMissionIcon(mission.InstanceID,mission.MissionReceiveNPC, MissionIconType.SideReceive);
                }
            }
            if (mission.receiveSceneItem != null)
            {
                Module<SceneItemManager>.Self.RemoveMissionIndexFromSceneItem(mission.receiveSceneItem.type, mission.receiveSceneItem.id, mission);
            }
        }

        //开始任务时NPC头顶的Icon:分主线支线
        public void AddRunningMissionIcon(Mission mission,int npcId)
        {
            // Same main/side split for the running icon. An npcId of 0 or less is ignored.
            if (npcId > 0)
            {
                if (mission.IsMain)
                {
                    AddNpcMissionIcon(mission.InstanceID,npcId, MissionIconType.MainRunning);
                }
                else
                {
                    AddNpcMissionIcon(mission.InstanceID,npcId, MissionIconType.SideRunning);
                }
            }
        }
        //开始任务时NPC头顶的Icon:分主线支线
        public void RemoveRunningMissionIcon(Mission mission, int npcId)
        {
            // Must be called with the same npcId and mission as the matching add, because removal
            // matches on all three fields.
            if (npcId > 0)
            {
                if (mission.IsMain)
                {
                    RemoveNpcMissionIcon(mission.InstanceID,npcId, MissionIconType.MainRunning);
                }
                else
                {
                    RemoveNpcMissionIcon(mission.InstanceID,npcId, MissionIconType.SideRunning);
                }
            }
        }

        //提交任务时NPC头顶的Icon:分主线支线
        public void AddSubmitMissionIcon(Mission mission, int npcId)
        {
            // Same pattern for the submit icon on the NPC that takes the hand-in.
            if (npcId > 0)
            {
                if (mission.IsMain)
                {
                    AddNpcMissionIcon(mission.InstanceID,npcId, MissionIconType.MainSubmit);
                }
                else
                {
                    AddNpcMissionIcon(mission.InstanceID,npcId, MissionIconType.SideSubmit);
                }
            }
        }
        //提交任务时NPC头顶的Icon:分主线支线
        public void RemoveSubmitMissionIcon(Mission mission, int npcId)
        {
            // Mirrors AddSubmitMissionIcon. Nothing happens if no matching entry exists.
            if (npcId > 0)
            {
                if (mission.IsMain)
                {
                    RemoveNpcMissionIcon(mission.InstanceID,npcId, MissionIconType.MainSubmit);
                }
                else
                {
                    RemoveNpcMissionIcon(mission.InstanceID,npcId, MissionIconType.SideSubmit);
                }
            }
        }

        /// <summary>
        /// Appends without a duplicate check, so the same mission, NPC and type can be listed
        /// twice, and each needs its own removal. The NPC is refreshed at once and remembered in
        /// npcWithIcon so it can be cleared later.
        /// </summary>
        public void AddNpcMissionIcon(int missionId, int NpcId, MissionIconType type)
        {
            NpcMissionIcon iconInfo = new NpcMissionIcon(NpcId, missionId,type);
            NpcMissionIconList.Add(iconInfo);
            RefreshNpcMissionIcon(NpcId);
            if (!npcWithIcon.Contains(NpcId))
            {
                npcWithIcon.Add(NpcId);
            }
        }

        public void RemoveNpcMissionIcon(int missionId, int NpcId,MissionIconType type)
        {
            // Find removes only the first matching entry. The NPC is refreshed only when something
            // was actually removed.
            NpcMissionIcon iconInfo = NpcMissionIconList.Find(it => it.missionId == missionId && it.npcId == NpcId&&it.type == type);
            if (iconInfo != null)
            {
                NpcMissionIconList.Remove(iconInfo);
                RefreshNpcMissionIcon(NpcId);
            }
        }

        public void RemoveMissionRelatedFromAllNpcAndSceneItem(Mission m)
        {
            // Removes every icon entry of the mission across all NPCs. All NPCs are refreshed only
            // if at least one entry was removed, and then the mission is detached from its receive
            // scene item.
            int removeCount = NpcMissionIconList.RemoveAll(it => it.missionId == m.InstanceID);
            if (removeCount > 0)
            {
                RefreshAllNpcMissionIcon();
            }
            if (m.receiveSceneItem != null)
            {
                Module<SceneItemManager>.Self.RemoveMissionFromSceneItem(m.receiveSceneItem.type, m.receiveSceneItem.id, m);
            }
        }

        public void RefreshNpcMissionIcon(int npcId = -1)
        {
            // An id of 0 or less, including the default -1, refreshes every NPC instead of one.
            if (npcId <= 0)
            {
                RefreshAllNpcMissionIcon();
                return;
            }
            Actor npc = ActorMgr.Instance.Get(npcId);
            if (npc == null)
            {
                Debug.LogError("错误：未找到放置Icon的NPC，ID：" + npcId);
                return;
            }
            // If no entries remain, passing null shows the no-icon state (MissionIconType.Max).
            var iconList = NpcMissionIconList.FindAll(it => it.npcId == npcId);
            if (iconList.Count > 0)
            {
                SetIndicatorValue(npc,iconList);
            }
            else
            {
                SetIndicatorValue(npc, null);
            }
        }

        private void RefreshAllNpcMissionIcon()
        {
            // npcIds is a deferred Distinct query over the icon list. It is enumerated again by
            // each Contains in the second loop, which works because neither loop changes
            // NpcMissionIconList.
            IEnumerable<int> npcIds = NpcMissionIconList.Select(it => it.npcId).Distinct();
            foreach (var npcId in npcIds)
            {
                Actor npc = ActorMgr.Instance.Get(npcId);
                if (npc == null)
                {
                    Debug.LogError("错误：未找到放置Icon的NPC，ID：" + npcId);
                    // If one NPC is missing, it is skipped and the remaining NPCs are still
                    // updated.
                    continue;
                }
                var iconList = NpcMissionIconList.FindAll(it => it.npcId == npcId);
                if (iconList.Count > 0)
                {
                    SetIndicatorValue(npc, iconList);
                }
                else
                {
                    SetIndicatorValue(npc, null);
                }
            }
            // Clears NPCs that were given an icon earlier but have no entries left. The loop runs
            // backwards so RemoveAt does not skip an element. An NPC that cannot be found stays in
            // npcWithIcon and is tried again on the next refresh.
            for (int i = npcWithIcon.Count - 1;i >= 0;i--)
            {
                if (!npcIds.Contains(npcWithIcon[i]))
                {
                    Actor npc = ActorMgr.Instance.Get(npcWithIcon[i]);
                    if (npc == null)
                    {
                        Debug.LogError("错误：未找到放置Icon的NPC，ID：" + npcWithIcon[i]);
                        continue;
                    }
                    SetIndicatorValue(npc, null);
                    npcWithIcon.RemoveAt(i);
                }
            }
        }

        private void SetIndicatorValue(Actor actor,List<NpcMissionIcon> iconList = null)
        {
            // Priority is main receive, main running, main submit, side receive, side running,
            // then side submit, with Max meaning no icon. For example, an NPC with both a
            // SideReceive and a MainSubmit entry shows MainSubmit.
            MissionIconType type = MissionIconType.Max;
            if(iconList != null && iconList.Count > 0)
            {
                if (iconList.Find(it => it.type == MissionIconType.MainReceive) != null)
                {
                    type = MissionIconType.MainReceive;
                }
                else if (iconList.Find(it => it.type == MissionIconType.MainRunning) != null)
                {
                    type = MissionIconType.MainRunning;
                }
                else if (iconList.Find(it => it.type == MissionIconType.MainSubmit) != null)
                {
                    type = MissionIconType.MainSubmit;
                }
                else if (iconList.Find(it => it.type == MissionIconType.SideReceive) != null)
                {
                    type = MissionIconType.SideReceive;
                }
                else if (iconList.Find(it => it.type == MissionIconType.SideRunning) != null)
                {
                    type = MissionIconType.SideRunning;
                }
                else if (iconList.Find(it => it.type == MissionIconType.SideSubmit) != null)
                {
                    type = MissionIconType.SideSubmit;
                }
            }
            actor.SetMissionIcon(type);
        }

        //收集目标采集道具
        public List<IdCount> CollectItemInNeed()
        {
            // Only the current target of each running mission counts, and only when it is a
            // MissionTargetGetItem. Needs from several missions are combined with
            // IdCount.MergeList.
            List<IdCount> needItems = new List<IdCount>();
            foreach (Mission m in m_missions_Running)
            {
                if (m.curTarget != null && m.curTarget is MissionTargetGetItem)
                {
                    MissionTargetGetItem mtgi = m.curTarget as MissionTargetGetItem;
                    needItems = IdCount.MergeList(needItems, mtgi.GetItemInNeed());
                }
            }
            return needItems;
        }

        //手动第一次设置，后续状态改变都是由此引起。状态:targetListening == 0 targetAccomplished==1 targetFailed==2
        public void SetMissionTargetState(int missionId,int targetId,MissionTargetState mts)
        {
            // Does nothing for missions that are not running, unknown targets or an unchanged
            // state. Otherwise the state changes, listeners are told, and tracing starts for
            // Listening or stops for any other state.
            Mission m = m_missions_Running.Find(it=>it.InstanceID == missionId);
            if (m != null)
            {
                MissionTargetBase mtb = m.MissionTargetList.Find(it => it.targetId == targetId);
                if (mtb != null)
                {
                    MissionTargetState orignalState = mtb.state;
                    if (orignalState == mts)
                    {
                        return;
                    }
                    mtb.state = mts;
                    DispatcherMissionTargetStateChanged(missionId, targetId, (int)mts);
                    if (mts != MissionTargetState.Listening)
                    {
                        mtb.EndTrace();
                    }
                    else
                    {
                        mtb.StartTrace();
                    }
                }
            }
        }

        //设置当前任务目标的状态，改变指示器，改变目标状态
        public void SetMissionCurTargetState(int missionId, MissionTargetState mts)
        {
            // Same as SetMissionTargetState, but works on the current target and changes it
            // through Mission.SetCurTargetState. The mission is expected to have a current target.
            Mission m = m_missions_Running.Find(it => it.InstanceID == missionId);
            if (m != null)
            {
                MissionTargetState orignalState = m.curTarget.state;
                if (orignalState == mts)
                {
                    return;
                }
                m.SetCurTargetState(mts);
                DispatcherMissionTargetStateChanged(missionId, m.curTarget.targetId, (int)mts);
                if (mts != MissionTargetState.Listening)
                {
                    m.curTarget.EndTrace();
                }
                else
                {
                    m.curTarget.StartTrace();
                }              
            }
        }

        /// <summary>
        /// A current target still Listening is first marked Accomplished, announced and untraced,
        /// so adding a target closes the previous one. The new target is built by CreateTarget,
        /// appended, given its icon and traced, and then the tracker is refreshed.
        /// </summary>
        public bool AddMissionTarget(int missionId, int targetId, int type, int title, int desc, string reqTarget, int submitNpc)
        {
            Mission m = m_missions_Running.Find(it => it.InstanceID == missionId);
            if (m == null)
            {
                Debug.LogError("Set mission target error! no running mission: "+missionId);
                return false;
            }
            if(m.curTarget != null && m.curTarget.state == MissionTargetState.Listening)
            {
                m.curTarget.state = MissionTargetState.Accomplished;
                DispatcherMissionTargetStateChanged(missionId, m.curTarget.targetId, (int)MissionTargetState.Accomplished);
                m.curTarget.EndTrace();
            }            
            MissionTargetBase mtb = CreateTarget(m, targetId, type, title, desc, reqTarget);
            m.MissionTargetList.Add(mtb);
            mtb.submitNpc = submitNpc;
            //if text is empty ,not add to fullDetails,it will change the order of fullDetails. Same as below.
            if (mtb.description > 0)
            {
                m.fullDetails.Add(mtb.description);
            }            
            mtb.InitIcon();
            mtb.StartTrace();
            DispatcherMissionTargetChange();
            return true;
        }

        /// <summary>
        /// Same sequence as the other overload for a target built by the caller. submitNpc is not
        /// set here, so the caller sets it.
        /// </summary>
        public bool AddMissionTarget(int missionId,MissionTargetBase target)
        {
            Mission m = m_missions_Running.Find(it => it.InstanceID == missionId);
            if (m == null)
            {
                Debug.LogError("Set mission target error! no running mission: " + missionId);
                return false;
            }
            if (m.curTarget != null && m.curTarget.state == MissionTargetState.Listening)
            {
                m.curTarget.state = MissionTargetState.Accomplished;
                DispatcherMissionTargetStateChanged(missionId, m.curTarget.targetId, (int)MissionTargetState.Accomplished);
                m.curTarget.EndTrace();
            }            
            m.MissionTargetList.Add(target);
            if (target.description > 0)
            {
                m.fullDetails.Add(target.description);
            }
            target.InitIcon();
            target.StartTrace();
            DispatcherMissionTargetChange();
            return true;
        }

        /// <summary>
        /// Maps type codes to target classes: 1 is get item, 2 and 4 are find NPC, 3 is kill
        /// monster, 5 is counter, and any other code builds a normal target.
        /// </summary>
        public MissionTargetBase CreateTarget(Mission m, int targetId, int type, int title, int desc, string reqTarget)
        {
            MissionTargetBase mtb = null;
            switch (type)
            {
                case 1:
                    mtb = new MissionTargetGetItem(m,targetId, title, desc, reqTarget);
                    break;
                case 3:
                    mtb = new MissionTargetKillMonster(m, targetId, title, desc, reqTarget);
                    break;
                case 4:
                    mtb = new MissionTargetFindNpc(m,targetId, title, desc, reqTarget);
                    break;
                case 2:
                    mtb = new MissionTargetFindNpc(m, targetId, title, desc, reqTarget);
                    break;
                case 5:
                    mtb = new MissionTargetCounter(m, targetId, title, desc, reqTarget);
                    break;
                default:
                    mtb = new MissionTargetNormal(m,targetId, title, desc, reqTarget);
                    break;
            }
            return mtb;
        }

        /// <summary>
        /// Same mapping as the overload above, but returns an empty target for the caller to fill.
        /// </summary>
        public MissionTargetBase CreateTarget(int type)
        {
            MissionTargetBase mtb = null;
            switch (type)
            {
                case 1:
                    mtb = new MissionTargetGetItem();
                    break;
                case 3:
                    mtb = new MissionTargetKillMonster();
                    break;
                case 4:
                    mtb = new MissionTargetFindNpc();
                    break;
                case 2:
                    mtb = new MissionTargetFindNpc();
                    break;
                case 5:
                    mtb = new MissionTargetCounter();
                    break;
                default:
                    mtb = new MissionTargetNormal();
                    break;
            }
            return mtb;
        }

        

        public bool SetLastTarget(int missionId,int targetId,bool isLast)
        {
            // All lookups below follow one pattern: find the running mission, then the target by
            // id. Each missing step is logged and returns false.
            Mission m = m_missions_Running.Find(it => it.InstanceID == missionId);
            if(m != null)
            {
                MissionTargetBase mta = m.MissionTargetList.Find(it => it.targetId == targetId);
                if (mta != null)
                {
                    mta.SetLastTarget(isLast);
                    return true;
                }
                Debug.LogError("not exist mission target: "+missionId +","+targetId);
                return false;
            }
            Debug.LogError("not exist mission: "+missionId);
            return false;
        }

        public bool SetTargetCanSubmit(int missionId,int targetId,bool canSubmit)
        {
            // Forwards the flag to the target. GetCansubmitTargetMissionByNpc reads it afterwards
            // through curTarget.canSubmit.
            Mission m = m_missions_Running.Find(it => it.InstanceID == missionId);
            if (m != null)
            {
                MissionTargetBase mta = m.MissionTargetList.Find(it => it.targetId == targetId);
                if (mta != null)
                {
                    mta.SetCanSubmit(canSubmit);
                    return true;
                }
                Debug.LogError("not exist mission target: " + missionId + "," + targetId);
                return false;
            }
            Debug.LogError("not exist mission: " + missionId);
            return false;
        }

        public bool SetFinishFindNpc(int npcId, int missionId, int targetId)
        {
            // A missing target and a target that is not find-NPC are both reported as "not exist
            // FindNpc target".
            Mission m = m_missions_Running.Find(it => it.InstanceID == missionId);
            if (m != null)
            {
                MissionTargetBase mta = m.MissionTargetList.Find(it => it.targetId == targetId);
                MissionTargetFindNpc mtfn = mta as MissionTargetFindNpc;
                if (mtfn != null)
                {
                    mtfn.FinishFindNpc(npcId);
                    return true;
                }
                Debug.LogError("not exist FindNpc target: " + missionId + "," + targetId);
                return false;
            }
            Debug.LogError("not exist mission: " + missionId);
            return false;
        }

        public bool CheckTargetCanSubmit(int missionId,int targetId)
        {
            // False covers three cases: the target cannot be submitted, the target does not exist,
            // or the mission is not running. Only the last two are logged.
            Mission m = m_missions_Running.Find(it => it.InstanceID == missionId);
            if (m != null)
            {
                MissionTargetBase mta = m.MissionTargetList.Find(it => it.targetId == targetId);
                if (mta != null)
                {
                    return mta.canSubmit;
                }
                Debug.LogError("not exist mission target: " + missionId + "," + targetId);
                return false;
            }
            Debug.LogError("not exist mission: " + missionId);
            return false;
        }

        public bool ChangeTargetCounter(int missionId, int targetId,int transId, bool isAdd = true)
        {
            // Three separate failures are logged: mission not running, target missing, or target
            // not a counter. transId and isAdd pass straight to OnCounterChanged.
            Mission m = m_missions_Running.Find(it => it.InstanceID == missionId);
            if (m != null)
            {
                MissionTargetBase mta = m.MissionTargetList.Find(it => it.targetId == targetId);
                if (mta != null)
                {
                    MissionTargetCounter mtering = mta as MissionTargetCounter;
                    if(mtering != null)
                    {
                        mtering.OnCounterChanged(transId, isAdd);
                        return true;
                    }
                    Debug.LogError("target not MissionTargetCounter: " + missionId + "," + targetId);
                    return false;
                }
                Debug.LogError("not exist mission target: " + missionId + "," + targetId);
                return false;
            }
            Debug.LogError("not exist mission: " + missionId);
            return false;
        }

        public MissionTargetBase GetMissionCurTarget(int missionId)
        {
            // Returns null both when the mission is not running and when it has no current target.
            Mission m = m_missions_Running.Find(it => it.InstanceID == missionId);
            if (m != null)
            {
                return m.curTarget;
            }
            return null;
        }

        //提交任务奖励
        public bool SubmitMissionReward(MissionRewards mr)
        {
            // For script missions, the money passes through the feature modifier for order reward
            // money and is rounded, and the result goes to ChangeMoney as its third argument.
            // Other missions pass 0 there. Money and Exp themselves are passed unchanged.
            int orgMoney = 0;
            if (Module<MissionProcessManager>.Self.IsScriptMission(mr.missionId))
            {
                orgMoney = Mathf.RoundToInt(Module<FeatureModule>.Self.ModifyFloat(FeatureType.OrderRewardMoney, (float)mr.Money));
            }
            Module<Player>.Self.bag.ChangeMoney(mr.Money, true,orgMoney);
            Module<Player>.Self.AddExp(mr.Exp, true);
            foreach (IdCount item in mr.ItemList)
            {
                Module<Player>.Self.bag.AddItem(ItemObject.CreateItem(item.id, item.count), showTips: true);
            }
            foreach (IdCount itemOwnerFavor in mr.FavorList)
            {
                StoryHelper.AddNpcLikability(itemOwnerFavor.id, itemOwnerFavor.count);
            }
            // For script missions, the modified reputation is added on top. For example,
            // Reputation 10 with a modifier result of 2 becomes 12. This writes into mr, so the
            // increase stays on the mission's reward object.
            if (Module<MissionProcessManager>.Self.IsScriptMission(mr.missionId))
            {
                mr.Reputation += Mathf.RoundToInt(Module<FeatureModule>.Self.ModifyFloat(FeatureType.OrderRewardReputation, (float)mr.Reputation));
            }
            // Zero reputation skips the guild call.
            if (mr.Reputation != 0) {
                Module<GuildRankingManager>.Self.AddPlayerReputation(mr.Reputation, true);
            }            
            return true;
        }

        
        //追踪
        private bool showMissionTrace = true;//显示/隐藏目标追踪
        public bool ShowMissionTrace { get { return showMissionTrace; } }

        public void ToggleTrace(int id)
        {
            // Toggling an already traced id removes it. StartMission calls this, so starting a
            // mission whose id is already traced removes it from the tracker.
            if (traceList.Contains(id))
            {
                TraceList.Remove(id);
                MessageManager.Instance.Dispatch("FreshMissionTrace", null, DispatchType.IMME);
                return;
            }
            // When the tracker is full, the request is ignored silently. For example, with three
            // ids already traced, a fourth mission starts untraced.
            if (traceList.Count >= MaxMissionTraceCount)
            {
                return;
            }
            Mission m = m_missions_Running.Find(it => it.InstanceID == id);            
            foreach (var mId in traceList)
            {
                if (mId == id)
                {
                    traceList.Remove(mId);
                    MessageManager.Instance.Dispatch("FreshMissionTrace", null, DispatchType.IMME);
                    return;
                }
            }
            traceList.Add(m.InstanceID);
            DispatcherMissionTargetChange();
            MessageManager.Instance.Dispatch("FreshMissionTrace", null, DispatchType.IMME);
        }

        /// <summary>
        /// Only hides the tracker; traceList keeps its ids.
        /// </summary>
        public void StopTrace()
        {
            showMissionTrace = false;
            DispatcherMissionTargetChange();
            MessageManager.Instance.Dispatch("FreshMissionTrace", null, DispatchType.IMME);
        }

        public bool OnTrace(int id)
        {
            return traceList.Contains(id);
        }

        public void FreshTrace()
        {            
            // Walks backwards so RemoveAt does not skip entries. An id is dropped if its mission
            // is not in the running list or its State is no longer Running.
            for (int i = traceList.Count - 1; i >= 0; i--)
            {
                int id = traceList[i];
                Mission cur = m_missions_Running.Find(it => it.InstanceID == id);
                if (cur == null || cur.State !=MissionState.Running)
                {
                    traceList.RemoveAt(i);
                }
            }
            DispatcherMissionTargetChange();
        }

        //任务操作
        public int GetMissionEndTimes(int missionId, MissionEndResult result)
        {
            // Reads counters from the end-list entry only, and returns 0 if the mission never
            // ended. failedTimes includes give-ups. For example, 2 accomplished and 1 failed
            // returns 2, 1, and 3 for any other result.
            Mission m = m_missions_End.Find(it => it.InstanceID == missionId);
            if (m == null)
            {
                return 0;
            }
            if (result == MissionEndResult.Accomplished)
            {
                return m.accomplishedTimes;
            }
            else if (result == MissionEndResult.Failed)
            {
                return m.failedTimes;
            }
            else
            {
                return m.accomplishedTimes + m.failedTimes;
            }
        }

        //获取任务当前状态 (指发布、进行中、完成、失败、清空状态)
        public MissionState GetMissionCurState(int missionId)
        {
            // Active is checked first, so a re-offered mission that still has an end-list entry
            // reports Active. A mission found only in the end list reports its stored State. An
            // unknown id returns None.
            Mission nm = m_missions_Actived.Find(it => it.InstanceID == missionId);
            if (nm != null)
            {
                return MissionState.Active;
            }
            nm = m_missions_Running.Find(it => it.InstanceID == missionId);
            if (nm != null)
            {
                return MissionState.Running;
            }
            nm = m_missions_End.Find(it => it.InstanceID == missionId);
            if (nm != null)
            {
                return nm.State;
            }
            return MissionState.None;
        }

        public bool CheckCanReceive(int missionId,Action<int> segmentCallBack = null)
        {
            // An already running mission is refused. For the listed special orders, a dialog
            // explains why, using segmentCallBack as the dialog's callback; other running missions
            // are refused without a message.
            if (m_missions_Running.Find(it => it.InstanceID == missionId) != null)
            {
                if(missionId == MissionConstants.MissionId_SpecialOrder_Tricycle)
                {
                    Debug.LogWarning("无法接取三轮车任务！");
                    MessageManager.Instance.Dispatch("ShowDialogChoice", new object[] { TextMgr.GetStr(MissionConstants.SpecialOrder_Tricycle_CannotTake_Trans), null, segmentCallBack, -1 }, DispatchType.IMME, 2f);
                }
                else if(missionId == MissionConstants.MissionId_SpecialOrder_Streetlamp)
                {
                    Debug.LogWarning("无法接取路灯任务！");
                    MessageManager.Instance.Dispatch("ShowDialogChoice", new object[] { TextMgr.GetStr(MissionConstants.SpecialOrder_StreetLamp_CannotTake_Trans), null, segmentCallBack, -1 }, DispatchType.IMME, 2f);
                }
                else if(missionId == MissionConstants.MissionId_SpecialOrder_BigBridgeCreate0|| missionId ==MissionConstants.MissionId_SpecialOrder_BigBridgeCreate1|| missionId ==MissionConstants.MissionId_SpecialOrder_BigBridgeCreate2)
                {
                    Debug.LogWarning("无法接取修桥任务！");
                    MessageManager.Instance.Dispatch("ShowDialogChoice", new object[] { TextMgr.GetStr(MissionConstants.SpecialOrder_BigBridgeCreate_CannotTake_Trans), null, segmentCallBack, -1 }, DispatchType.IMME, 2f);
                }
                return false;
            }
            // Script missions pass once they are not running. Only order missions face the limits
            // below, and all other missions are accepted.
            if (Module<MissionProcessManager>.Self.IsScriptMission(missionId))
            {
                return true;
            }
            if (Module<MissionProcessManager>.Self.IsOrderMission(missionId))
            {
                // One value from the guild ranking serves as three limits. Zero means no workshop
                // is registered. Otherwise it caps both the running order missions and the orders
                // received today. For example, with a value of 2, one order running and two taken
                // today, the daily check refuses.
                int commercialAreaReceiveMaxNum = Module<GuildRankingManager>.Self.GetPlayerReceiveOrderCount();
                if (commercialAreaReceiveMaxNum == 0)
                {
                    Debug.LogWarning("未注册工坊无法接取商会委托。");
                    MessageManager.Instance.Dispatch("ShowDialogChoice", new object[] { TextMgr.GetStr(MissionConstants.Need_Regist_Workshop), null, segmentCallBack, -1 }, DispatchType.IMME, 2f);
                    return false;
                }
                if (m_missions_Running.FindAll(it => Module<MissionProcessManager>.Self.IsOrderMission(it.InstanceID)).Count >= commercialAreaReceiveMaxNum)
                {
                    Debug.LogWarning("无法接受更多的商会委托。");
                    MessageManager.Instance.Dispatch("ShowDialogChoice", new object[] { TextMgr.GetStr(MissionConstants.Cannot_Take_More_Order), null, segmentCallBack, -1 }, DispatchType.IMME, 2f);
                    return false;
                }
                if (commercialOrderReceivedTodayCount >= commercialAreaReceiveMaxNum)
                {
                    Debug.LogWarning("今天不能再接受更多的商会委托了。");
                    MessageManager.Instance.Dispatch("ShowDialogChoice", new object[] { TextMgr.GetStr(MissionConstants.Cannot_Take_Order_Because_Taken_One_Today), null, segmentCallBack, -1 }, DispatchType.IMME, 2f);
                    return false;
                }
            }
            return true;
        }


        #region DataBase
        private void SerializeOrderMission(BinaryWriter w)
        {
            // Each list is written as a count followed by its records. DeserializeOrderMission
            // reads them back in the same order.
            w.Write(recentDeliverOrder.Count);
            foreach (OrderMission order in recentDeliverOrder)
            {
                order.Serialize(w);
            }
            w.Write(runningOrder.Count);
            foreach (OrderMission order in runningOrder)
            {
                order.Serialize(w);
            }
            w.Write(recentSubmitOrder.Count);
            foreach (OrderMission order in recentSubmitOrder)
            {
                order.Serialize(w);
            }
        }

        private void DeserializeOrderMission(BinaryReader r)
        {
            // Builds new list objects, so references held elsewhere to the old lists no longer see
            // updates.
            int count = r.ReadInt32();
            recentDeliverOrder = new List<OrderMission>();
            for (int i = 0; i < count; i++)
            {
                OrderMission order = new OrderMission();
                order.Deserialize(r);
                recentDeliverOrder.Add(order);
            }
            count = r.ReadInt32();
            runningOrder = new List<OrderMission>();
            for (int i = 0; i < count; i++)
            {
                OrderMission order = new OrderMission();
                order.Deserialize(r);
                runningOrder.Add(order);
            }
            count = r.ReadInt32();
            recentSubmitOrder = new List<OrderMission>();
            for (int i = 0; i < count; i++)
            {
                OrderMission order = new OrderMission();
                order.Deserialize(r);
                recentSubmitOrder.Add(order);
            }
        }

        protected override void Serialize(BinaryWriter w)
        {
            // Always writes the current version constant. Once a save is written again, it counts
            // as the newer format, and loading it no longer re-sorts the history.
            w.Write(MissionConstants.Version_HistoryRecordInsert);//recordVersion
            SerializeOrderMission(w);

            // Save layout after the order blocks: active, running and end missions, history,
            // commercial level, daily count, icon entries, npcWithIcon, and the trace ids.
            // Deserialize reads in exactly this order.
            w.Write(m_missions_Actived.Count);
            foreach (Mission m in m_missions_Actived)
            {
                m.Serialize(w);
            }
            w.Write(m_missions_Running.Count);
            foreach (Mission m in m_missions_Running)
            {
                m.Serialize(w);
            }
            w.Write(m_missions_End.Count);
            foreach (Mission m in m_missions_End)
            {
                m.Serialize(w);
            }
            w.Write(HistoryRecord.Count);
            foreach (MissionHistoryRecord record in HistoryRecord)
            {
                record.Serialize(w);
            }
            w.Write(commercialOrderLevel);
            w.Write(commercialOrderReceivedTodayCount);
            w.Write(NpcMissionIconList.Count);
            foreach (var iconInfo in NpcMissionIconList)
            {
                iconInfo.Serialize(w);
            }
            w.Write(npcWithIcon.Count);
            foreach (var npcId in npcWithIcon)
            {
                w.Write(npcId);
            }
            w.Write(traceList.Count);
            foreach (var trace in traceList)
            {
                w.Write(trace);
            }
        }
        protected override void Deserialize(BinaryReader r)
        {   
            // Reads the version first, because it decides whether the history block needs sorting
            // further down.
            recordVersion = r.ReadInt32();
            DeserializeOrderMission(r);

            Mission m = null;
            // Active and running are read first, so the end-list loop below can look up instances
            // in them.
            m_missions_Actived = new List<Mission>();
            int count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                m = new Mission();
                m.Deserialize(r);                
                m_missions_Actived.Add(m);
            }
            m_missions_Running = new List<Mission>();
            count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                m = new Mission();
                m.Deserialize(r);
                m_missions_Running.Add(m);
            }
            m_missions_End = new List<Mission>();
            count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                m = new Mission();
                m.Deserialize(r);
                // The check is by MissionId, so only the first end entry per mission is kept.
                if(m_missions_End.Find(it=>it.MissionId == m.MissionId) != null)
                {
                    //保存档中的经常出现重复
                    continue;
                }
                //优先保留 running 或者 active
                if(m_missions_Running.Find(it=>it.MissionId == m.MissionId) != null)
                {
                    // Putting the running or active object itself in the end list shares one
                    // instance, as DeliverMission does at runtime. Later changes to State and
                    // counters are then seen through both lists, and the end-list object read from
                    // the stream is discarded.
                    m_missions_End.Add(m_missions_Running.Find(it => it.MissionId == m.MissionId));
                }
                else if(m_missions_Actived.Find(it=>it.MissionId == m.MissionId) != null)
                {
                    m_missions_End.Add(m_missions_Actived.Find(it => it.MissionId == m.MissionId));
                }
                else
                {
                    m_missions_End.Add(m);
                }
            }

            HistoryRecord = new List<MissionHistoryRecord>();
            count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                MissionHistoryRecord record = new MissionHistoryRecord();
                record.Deserialize(r);
                HistoryRecord.Add(record);                
            }
            // Saves older than the history-insert version are sorted by endTime descending, so
            // index 0 is newest, matching AddMissionRecord. Equal times compare as 0, and
            // List.Sort may reorder them.
            if (recordVersion < MissionConstants.Version_HistoryRecordInsert)
            {
                HistoryRecord.Sort((a, b) =>
                {
                    if (a.endTime < b.endTime)
                    {
                        return 1;
                    }
                    else if (a.endTime > b.endTime)
                    {
                        return -1;
                    }
                    else
                    {
                        return 0;
                    }
                });
            }
            commercialOrderLevel = r.ReadInt32();
            commercialOrderReceivedTodayCount = r.ReadInt32();
            NpcMissionIconList = new List<NpcMissionIcon>();
            count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                NpcMissionIcon iconInfo = new NpcMissionIcon();
                iconInfo.Deserialize(r);
                NpcMissionIconList.Add(iconInfo);
            }
            npcWithIcon = new List<int>();
            count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                npcWithIcon.Add(r.ReadInt32());
            }
            // Icons are pushed to the actors as soon as both icon lists are loaded. NPCs not
            // present in ActorMgr are logged and skipped.
            RefreshAllNpcMissionIcon();
            traceList = new List<int>();
            count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                traceList.Add(r.ReadInt32());
            }
            // After the trace ids load, FreshTrace drops any whose mission is not running, so a
            // save cannot restore a stale trace.
            UpgradeRecord();
            GetInstance.DispatcherMissionTargetRefresh();
            FreshTrace();
        }
        
        public OrderMission GetOrderMission(int instanceId)
        {
            // Matches the argument against missionIdNo. The first hit wins, checking recently
            // delivered, then running, then recently submitted.
            foreach(var order in recentDeliverOrder)
            {
                if(order.missionIdNo == instanceId)
                {
                    return order;
                }
            }
            foreach (var order in runningOrder)
            {
                if (order.missionIdNo == instanceId)
                {
                    return order;
                }
            }
            foreach (var order in recentSubmitOrder)
            {
                if (order.missionIdNo == instanceId)
                {
                    return order;
                }
            }
            return null;
        }

        //从source列表中随机挑选并返回可以执行的任务列表
        public List<MissionBaseInfo> RandomPickMissionCanDeliver(IEnumerable<MissionBaseInfo> missions, int count = 1)
        {
            // Skips definitions already active or running. If count is at least the number left,
            // all are returned in source order. Otherwise count distinct picks are made by
            // removing each chosen entry. For example, with 5 candidates and count 2, there are
            // two draws from 5 and then from 4.
            List<MissionBaseInfo> canRun = new List<MissionBaseInfo>();
            // A new time-seeded Random is created on each call.
            System.Random rand = new System.Random();
            List<MissionBaseInfo> results = new List<MissionBaseInfo>();
            foreach (var mbi in missions)
            {
                if (m_missions_Actived.Find(it => it.InstanceID == mbi.InstanceID) == null && m_missions_Running.Find(it => it.InstanceID == mbi.InstanceID) == null)
                {
                    canRun.Add(mbi);
                }
            }
            if (count >= canRun.Count)
            {
                return canRun;
            }
            for (int i = 0; i < count; i++)
            {
                int index = rand.Next(canRun.Count);
                results.Add(canRun[index]);
                canRun.RemoveAt(index);
            }
            return results;
        }

        public bool IsCommercialOrder(int instanceId)
        {
            // Reads the definition's IsOrder flag. Other methods here use
            // MissionProcessManager.IsOrderMission instead. An unknown id is logged and returns
            // false.
            if (allMissionBaseInfo.ContainsKey(instanceId))
            {
                return allMissionBaseInfo[instanceId].IsOrder;
            }
            Debug.LogError("no mission: " + instanceId);
            return false;
        }
        public Vector3 GetDoorPos(string currentSceneName,string hiddenSceneName,out Vector3 rot)
        {
            rot = Vector3.zero;
            // From the scene named "Main", the first exit portal of the hidden scene is used. From
            // any other scene, its own first entry portal is used. Only index 0 of each portal
            // list is read.
            if(currentSceneName == "Main")
            {
                GameConfigNs.SceneConfig  config = Module<GameConfigModule>.Self.GameConfig.GetScene(hiddenSceneName);
                rot = config.PortalOut[0].rot;
                return config.PortalOut[0].pos;
            }
            else
            {
                GameConfigNs.SceneConfig config = Module<GameConfigModule>.Self.GameConfig.GetScene(currentSceneName);
                rot = config.PortalIn[0].rot;
                return config.PortalIn[0].pos;
            }
        }
        /// <summary>
        /// Same choice as the overload above, without the rotation.
        /// </summary>
        public Vector3 GetDoorPos(string currentSceneName, string hiddenSceneName)
        {
            if (currentSceneName == "Main")
            {
                GameConfigNs.SceneConfig config = Module<GameConfigModule>.Self.GameConfig.GetScene(hiddenSceneName);                
                return config.PortalOut[0].pos;
            }
            else
            {
                GameConfigNs.SceneConfig config = Module<GameConfigModule>.Self.GameConfig.GetScene(currentSceneName);                
                return config.PortalIn[0].pos;
            }
        }

        #endregion

        public void AddRemovedMission(int missionId)
        {
            // Appends without checking for duplicates. The same applies to the two methods below.
            removedMission.Add(missionId);
        }

        public void AddModifiedEndMission(int missionId)
        {
            modifiedEndMission.Add(missionId);
        }

        public void AddModifiedRunningMission(int missionId)
        {
            modifiedRunningMission.Add(missionId);
        }


        public string GetMissionBoardPaper(int missionId)
        {
            // Mission ids in the closed range from -4000 to -2 take their board model from
            // OrderMissionManager. Every other id gets the fixed municipal board paper path.
            if (missionId >= -4000 && missionId <= -2)
            {
                return Module<OrderMissionManager>.Self.GetModelPath(missionId);                
            }
            return "Mission/boardPaper/BoardPaper_municipal";
        }

        public int GetOrderDeliver(int instanceId)
        {
            // Returns the NPC only for local orders. Non-local orders and ids with no order record
            // both return -1.
            OrderMission order = GetOrderMission(instanceId);
            if (order != null)
            {
                if (order.IsLocal)
                {
                    return order.npcId;
                }
                else
                {
                    return -1;
                }
            }
            return -1;
        }

        public int GetMissionName(int missionId)
        {
            // Order missions share one fixed text id. Script missions return their definition's
            // name id, and every other mission returns 0.
            if (Module<MissionProcessManager>.Self.IsOrderMission(missionId))
            {
                return 91700001;
            }
            else if (Module<MissionProcessManager>.Self.IsScriptMission(missionId))
            {
                return GetmissionBaseInfo(missionId).MissionNameId;
            }
            return 0;
        }

        public bool CanEmilyChickenHit()
        {
            // True only when neither of the two listed mission ids is active or running. Ended
            // missions do not count.
            return m_missions_Actived.Find(it => it.InstanceID == MissionConstants.MissionId_EmilyChick||it.InstanceID == MissionConstants.MissionId_EmilyChick_Repeat) == null && m_missions_Running.Find(it => it.InstanceID == MissionConstants.MissionId_EmilyChick||it.InstanceID == MissionConstants.MissionId_EmilyChick_Repeat ) == null;
        }

        public void DoAccomplishMission(int missionId)
        {
            // Only this mission id has an effect here, opening the resource point with id 1. Every
            // other id does nothing.
            if(missionId == MissionConstants.MissionId_OpenSawmill)//任务：采集晶尘
            {
                int resPointId = 1;
                Module<GameResPointModule>.Self.OpenPoint(resPointId);
            }
        }
    
        //兼容版本改变
        public void UpgradeRecord()
        {
        }
    }
}

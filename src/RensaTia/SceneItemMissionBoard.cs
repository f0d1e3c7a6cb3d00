/*
 * Runs an in-world mission board: it builds empty seats from one of several serialized transform
 * layouts, places one paper prefab per choosable mission content into a free seat with the lowest
 * priority value, and shares its seat list with its save data so InitFromData can rebuild the
 * papers. At each ordered day begin it closes and removes order missions, rebuilds the seats from
 * a random layout, moves the surviving papers into them and resets the NPC counters. NPC and
 * action hooks remove papers under per-day limits, skipping the paper the player has open.
 * OnInteract and Exit bracket a focused browsing mode in which ToggleAim, the Select methods,
 * UpdateShowSelect and OnClick/OnAccept/OnCancel drive selection.
 */
using System.Collections.Generic;
using UnityEngine;
using Cyrivan;
using Cyrivan.MessageSystem;
using Cyrivan.Missions;
using Cyrivan.CameraSystemNs;
using static Cyrivan.PlayerTarget;
using Cyrivan.ModuleNs;
using Pelnorex.OutLineNs;
using Cyrivan.CustomCursorNs;
using Cyrivan.InputSolutionNs;
using MissionBoard = RensaTia.MissionBoard;
using System.Linq;

namespace RensaTia
{
    public class SceneItemMissionBoard : SceneItem
    {
        /// <summary>
        /// Mission id that gets its own once-a-day NPC limit and a keep-one rule in
        /// CanNpcRemoveSpecifiedMissionToday.
        /// </summary>
        const int TricycleMissionId = 1100302;
        /// <summary>
        /// Mission id whose papers CheckVersionError trims against a cap of four.
        /// </summary>
        const int MedicineCraftMissionId = 1100411;

        /// <summary>
        /// Seat list shared by reference with MyData.allBoardItemSeat, through the property setter
        /// and through GenData.
        /// </summary>
        List<BoardItemSeat> allBoardItemSeat = new List<BoardItemSeat>();
        [SerializeField]
        private List<LayoutInfo> layoutList;
        [SerializeField]
        private float randomRotation;

        public Transform cameraPos;
        /// <summary>
        /// Reset to zero in DayBeginRefresh; NpcRemoveOrderMission clamps removals so that it never
        /// exceeds one per day.
        /// </summary>
        public int npcGetOrderCount;//npc每天取走的代接单任务数
        /// <summary>
        /// Reset in DayBeginRefresh alongside npcGetOrderCount, and capped at one by
        /// NpcRemoveSpecifiedMission.
        /// </summary>
        public int npcGetTricycleOrderCount;//npc每天取走的运送三轮车的任务数
        /// <summary>
        /// The setter also writes the new list into the save data when data is present, so
        /// replacing the list never leaves the save pointing at the old one.
        /// </summary>
        public List<BoardItemSeat> AllBoardItemSeat { get { return allBoardItemSeat; } set { allBoardItemSeat = value; if (data != null && MyData != null) { MyData.allBoardItemSeat = value; } } }
        /// <summary>
        /// Tracks every instantiated paper apart from the seats, so papers survive RefreshSeat and
        /// can be moved into the new seats.
        /// </summary>
        List<MissionBoard.BoardItem> allBoardItems = new List<MissionBoard.BoardItem>();

		/// <summary>
		/// Token added to TimeManager in OnInteract and removed in Exit; it has to be the same
		/// instance both times, which is why it is a field.
		/// </summary>
		BoolTrue lockTime = new BoolTrue();
		/// <summary>
		/// Token for the player actor's visibility, added in OnInteract and removed in Exit with
		/// the same instance.
		/// </summary>
		BoolFalse hidePlayerModel = new BoolFalse();

		public override void Awake()
		{
            // Seats are built from layout 0 before the base setup runs, so the board already has a
            // seat list when the base class initialises.
            InitSeat();
			base.Awake();
			// Subscribes to the ordered day-begin event; DayBegin filters this event to the
			// board's own priority slot.
			Module<SleepModule>.Self.OrderedDayBeginEventAfterArchive += DayBegin;
		}

		public void DayBegin(DayBeginEventPriority p) {
			// The event fires once per priority; returning for every other priority makes the
			// refresh run only once per day begin, in this board's slot.
			if (p != DayBeginEventPriority.SceneItemMissionBoard)
				return;
			DayBeginRefresh();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
            // SleepModule.Self can be null at teardown, so the unsubscribe is guarded.
            if (Module<SleepModule>.Self != null)
            {
                Module<SleepModule>.Self.OrderedDayBeginEventAfterArchive -= DayBegin;
            }
		}

        public SceneItemMissionBoardData MyData
        {
            // Null when data is missing or belongs to another data type.
            get { return data as SceneItemMissionBoardData; }
            set { data = value; }
        }

        public override void InitFromData(SceneItemData data)
        {
            var d = data as SceneItemMissionBoardData;
            if (d != null)
            {
                base.InitFromData(d);
                // Reference comparison: if the save already holds this exact list, nothing is
                // rebuilt. Otherwise the current papers are destroyed first so that no orphaned
                // objects are left.
                if (allBoardItemSeat != d.allBoardItemSeat) 
                {
                    ClearBoardItem();
                    allBoardItemSeat = d.allBoardItemSeat;
                    // Recreates a paper for each saved seat that has a model path.
                    InitSeatFromData();
                }
            }
            else
            {
                Debug.LogError("SceneItemMissionBoardData InitData Error!");
            }
        }

        /// <summary>
        /// Creates fresh save data and hands it the live seat list itself, not a copy, so later
        /// seat changes show up in the save.
        /// </summary>
        public override SceneItemData GenData()
        {
            MyData = new SceneItemMissionBoardData();
            MyData.InitBaseData(this);
            MyData.allBoardItemSeat = this.allBoardItemSeat;
            return MyData;    
        }

        public void InitSeat(int layoutId = 0)
        {
            // With no layouts nothing is built and the seat list stays as it was.
            if (layoutList != null && layoutList.Count > 0)
            {
                // Every layout is initialised, not only the chosen one, because RefreshSeat may
                // later pick any of them.
                foreach (var item in layoutList)
                    item.Init();
                InitFromPrefab(layoutId);
            }
        }

        public void InitSeatFromData()
        {
            // One Random instance is shared by every recreated paper so their tilts come from a
            // single sequence.
            var rand = new System.Random();
            foreach (var seat in AllBoardItemSeat)
            {
                // Seats emptied by RemoveBoardItem have an empty modelPath and are skipped.
                if (seat.modelPath != string.Empty)
                {
                    CreateBoardItem(seat.modelPath, seat.missionId, seat.chooseIndex, seat, rand);
                }
            }
        }

        public void RefreshSeat()
        {
            // Clears the old list in place, so any holder of that reference, the save data
            // included, sees it empty until the setter replaces it in InitFromPrefab.
            AllBoardItemSeat.Clear();
            if (layoutList != null && layoutList.Count > 0)
            {
                var rand = new System.Random();
                // Picks a layout index uniformly from 0 to Count-1.
                InitFromPrefab(rand.Next(layoutList.Count));
            }
        }

        void InitFromPrefab(int layoutId = 0)
        {
            // An index past the end falls back to a random layout: with 3 layouts and layoutId 5,
            // one of layouts 0..2 is used.
            if (layoutId < layoutList.Count)
            {
                // Assigned through the property so the save data receives the new list.
                AllBoardItemSeat = CreateEmptySeat(layoutList[layoutId].GetAllTransform());
            }
            else
            {
                var rand = new System.Random();
                AllBoardItemSeat = CreateEmptySeat(layoutList[rand.Next(layoutList.Count)].GetAllTransform());
            }
        }

        List<BoardItemSeat> CreateEmptySeat(List<List<Transform>> layoutData)
        {
            var list = new List<BoardItemSeat>();
            // Flattens the groups; for [[a,b],[c]] this gives three seats, a and b built with 0
            // and c with 1.
            for(int i =0; i < layoutData.Count; i++)
            {
                foreach(var item in layoutData[i])
                {
                    list.Add(new BoardItemSeat(item.position, item.eulerAngles, i));
                }
            }
            return list;
        }

        public BoardItemSeat FindEmptySeat(System.Random rand)
        {
            // With no empty seat it logs and returns the type's default value; CreateBoardItem's
            // null check is what then stops a placement.
            var emptySeats = AllBoardItemSeat.FindAll(it => it.IsEmpty());
            if(emptySeats.Count == 0)
            {
                Debug.LogError("missionboard has no empty seat!");
                return default(BoardItemSeat);
            }

            // Keeps the empty seats that have no empty seat with a lower priority value, that is,
            // the minimum-priority group. With free seats of priority 0, 1, 1, only the 0 seat
            // qualifies; one is then drawn at random.
            var priorSeats = emptySeats.FindAll(it => emptySeats.Find(iter => iter.priority < it.priority) == null);
            return priorSeats[rand.Next(priorSeats.Count)];
        }

        public bool HasEmptySeat
        {
            get
            {
                return AllBoardItemSeat.Find(it => it.IsEmpty()) != null;
            }
        }

        public List<BoardItemSeat> GetMissionBoardItem(int missionId)
        {
            // Matches on MissionId, so every paper of the mission is returned, whatever its choose
            // index.
            return AllBoardItemSeat.FindAll(it => it.boardItem != null && it.boardItem.MissionId == missionId);
        }

        public BoardItemSeat GetMissionBoardItemByIndex(int missionId, int randomPickIndex)
        {
            // Narrows to the single paper whose choose index equals the given pick index; null
            // when there is none.
            return AllBoardItemSeat.Find(it => it.boardItem != null && it.boardItem.MissionId == missionId && it.boardItem.ChooseIndex == randomPickIndex);
        }

        public void SyncData()
        {
            // Re-points the save data at the current list, for when the field has changed without
            // going through the setter.
            MyData.allBoardItemSeat = this.allBoardItemSeat;
        }

        public string GenBoardItemPath(int missionId)
        {
            // The resource path comes from MissionManager and is later loaded with Resources.Load
            // in CreateBoardItem.
            return Module<MissionManager>.Self.GetMissionBoardPaper(missionId);
        }

        public void CreateBoardItem(string modelPath, int missionId, int chooseIndex, BoardItemSeat emptySeat, System.Random rand)
        {
            if(emptySeat == null)
            {
                Debug.LogError("no emptySeat! seat count: "+ AllBoardItemSeat.Count);
                return;
            }
            // modelPath must be a Resources-relative path; an unknown path logs and places
            // nothing.
            var bPrefab = Resources.Load<GameObject>(modelPath);
            if (bPrefab == null)
            {
                Debug.LogError("no prefab! "+modelPath);
                return;
            }
            var bObj = UnityEngine.Object.Instantiate(bPrefab);
            // The parent is set first and the world position and rotation after it, so the seat's
            // world pose is applied exactly before the local tilt is added.
            bObj.transform.parent = transform;
            bObj.transform.position = emptySeat.pos;
            bObj.transform.eulerAngles = emptySeat.eulerRot;
            // The random tilt is added in local euler space on top of the seat's rotation.
            bObj.transform.localEulerAngles += GenRandomRotation(rand);
            var bItem = bObj.GetComponent<MissionBoard.BoardItem>();
            if (bItem == null)
            {
                Debug.LogError("SceneItemMissionBoardItem script null! " + modelPath);
                return;
            }
            // A paper is tracked and tied to its seat only after the BoardItem component is found.
            allBoardItems.Add(bItem);
            bItem.ConnectMission(modelPath, missionId, chooseIndex);
            // Binding the paper to the seat takes the seat out of the empty set that FindEmptySeat
            // and HasEmptySeat use.
            emptySeat.SetBoardItem(bItem);
        }

        Vector3 GenRandomRotation(System.Random rand)
        {
            // First draw: half of the papers stay straight.
            if (rand.NextDouble() < 0.5)
                return Vector3.zero;
            // Second draw: 90% of the rest (45% overall) get a z tilt in [-2, 2); for example
            // NextDouble 0.75 gives 0.75*4-2 = 1 degree.
            if (rand.NextDouble() <  0.9f)
                return new Vector3(0, 0, (float)(rand.NextDouble() * 2 * 2) - 2);
            // The remaining 5% tilt within [-randomRotation, randomRotation); with randomRotation
            // 10 and a draw of 0.25, that is 0.25*20-10 = -5 degrees.
            return new Vector3(0, 0, (float)(rand.NextDouble() * randomRotation * 2) - randomRotation);
        }

        public void RemoveBoardItemList(List<BoardItemSeat> boardItemSeats)
        {
            foreach (var item in boardItemSeats)
            {
                RemoveBoardItem(item);
            }
        }

        public void RemoveBoardItem(BoardItemSeat seat)
        {
            // Seats without a paper are left alone, so the method can run on a whole list.
            if (seat.boardItem != null)
            {
                allBoardItems.Remove(seat.boardItem);
                // The order matters: the paper leaves tracking, is destroyed, then the seat is
                // emptied and its modelPath cleared so InitSeatFromData will not recreate it.
                GameObject.Destroy(seat.boardItem.gameObject);
                seat.boardItem = null;
                seat.modelPath = string.Empty;
            }
        }

        public void ClearBoardItem()
        {
            RemoveBoardItemList(AllBoardItemSeat);
        }

        /// <summary>
        /// Only closes the missions and leaves the papers in place; callers must run it before
        /// RemoveBoardItemList, because removal nulls boardItem and the mission ids would be lost.
        /// </summary>
        public void CloseBoardMission(List<BoardItemSeat> removeList)
        {
            foreach (var item in removeList)
            {
                if (item.boardItem != null)
                {
                    Module<MissionManager>.Self.CloseMission(item.boardItem.MissionId);
                }
            }
        }

        public void DayBeginRefresh()
        {

            // Order missions still on the board are dropped at day start; other papers are kept
            // and later moved.
            foreach (var item in AllBoardItemSeat)
            {
                if (item.boardItem != null && Module<MissionProcessManager>.Self.IsOrderMission(item.boardItem.MissionId))
                {
                    Module<MissionManager>.Self.CloseMission(item.boardItem.MissionId);//关掉 不然这个任务会卡住
                    RemoveBoardItem(item);
                }
            }

            // Trimming runs before the seats are rebuilt, while papers are still tied to their old
            // seats.
            CheckVersionError();

            // The seat list is replaced with empty seats from a random layout; the papers in
            // allBoardItems still exist but belong to no seat.
            RefreshSeat();

            // Moves each surviving paper into the new seats, and only after that are the daily NPC
            // counters reset.
            RelocateAllBoardItem();
            
            npcGetOrderCount = 0;
            npcGetTricycleOrderCount = 0;
        }

        void RelocateAllBoardItem()
        {
            System.Random rand = new System.Random();
            // Each paper takes a minimum-priority free seat; a paper left without a seat keeps its
            // old transform and is only logged.
            for (int i = 0; i < allBoardItems.Count; ++i)
            {
                if (HasEmptySeat)
                {
                    var emptySeat = FindEmptySeat(rand);
                    RelocateBoardItem(emptySeat, allBoardItems[i], rand);
                }
                else
                {
                    Debug.LogError("SceneItemMissionBoard not enough seat for RelocateItem! " + allBoardItems[i].MissionId);
                }
            }
        }

        void RelocateBoardItem(BoardItemSeat emptySeat, MissionBoard.BoardItem bItem, System.Random rand)
        {
            // Uses the same pose and random tilt as CreateBoardItem, without instantiating
            // anything.
            bItem.transform.position = emptySeat.pos;
            bItem.transform.eulerAngles = emptySeat.eulerRot;
            bItem.transform.localEulerAngles += GenRandomRotation(rand);
            emptySeat.SetBoardItem(bItem);
        }

        public bool CanNpcRemoveOrderMission()
        {
            // Limits NPCs to one order-mission removal per day, and needs at least one order
            // mission on the board.
            if (npcGetOrderCount >= 1)
                return false;
            if (AllBoardItemSeat.Find(it => it.boardItem != null && Module<MissionProcessManager>.Self.IsOrderMission(it.boardItem.MissionId)) == null)
                return false;
            return true;
        }

        //npc帮玩家取掉代接单的任务
        public void NpcRemoveOrderMission(int count = 1)
        {
            // Works out as min(count, 1 - npcGetOrderCount): count 3 with 0 taken gives 1; with 1
            // taken it gives 0 and the method returns.
            count = Mathf.Clamp(count, count, 1 - npcGetOrderCount);
            if (count <= 0)
                return;

            // The paper the player currently has open is never a candidate.
            List<BoardItemSeat> candidate = AllBoardItemSeat.FindAll(it => it.boardItem != null && it.boardItem != showingBoardItem && Module<MissionProcessManager>.Self.IsOrderMission(it.boardItem.MissionId));
            var removeList = MathUtils.RandomPick(candidate, count).ToList();

            // Counts the papers actually picked, which may be fewer than count when there are few
            // candidates.
            npcGetOrderCount += removeList.Count;

            // Closing happens before removal because removal clears boardItem.
            CloseBoardMission(removeList);
            RemoveBoardItemList(removeList);
            // Once the board is empty the icon stack is cleared.
            if (AllBoardItemSeat.Find(it => it.boardItem != null) == null)
            {
                ClearIconStack();
            }
        }

        public bool CanNpcRemoveSpecifiedMissionToday(int missionId)
        {
            // The tricycle mission can be taken by an NPC at most once a day.
            if (missionId == TricycleMissionId && npcGetTricycleOrderCount >= 1)
                return false;
            // Candidates exclude the paper the player has open; with none, removal is refused.
            var seats = GetNpcCanRemoveOrder(missionId);
            if (seats.Count == 0)
                return false;
            // Applies only when the mission is neither running nor ended (matched by InstanceID).
            if (Module<MissionManager>.Self.GetMissionRunning().Find(it=>it.InstanceID == missionId) == null && Module<MissionManager>.Self.GetMissionEnd().Find(it => it.InstanceID == missionId) == null)
            {
                // In that state one tricycle paper must remain: with only one removable paper the
                // answer is false, with two it is true.
                if (missionId == TricycleMissionId && seats.Count <= 1)
                    return false;
                else if (missionId == MissionConstants.MissionId_SpecialOrder_Streetlamp && seats.Count <= 0)
                    return false;
            }
            return true;
        }

        List<BoardItemSeat> GetNpcCanRemoveOrder(int missionId)
        {
            return AllBoardItemSeat.FindAll(it => it.boardItem != null && it.boardItem.MissionId == missionId && it.boardItem != showingBoardItem);
        }

        public void NpcRemoveSpecifiedMission(int missionId, int count = 1)
        {
            // Only the tricycle mission is capped, as min(count, 1 - npcGetTricycleOrderCount);
            // other missions keep the count they were given.
            if (missionId == TricycleMissionId)
                count = Mathf.Clamp(count, count, 1 - npcGetTricycleOrderCount);
            if (count <= 0)
                return;

            var candidate = GetNpcCanRemoveOrder(missionId);

            var removeList = MathUtils.RandomPick(candidate, count).ToList();

            if (missionId == TricycleMissionId)
                npcGetTricycleOrderCount += removeList.Count;

            // Unlike NpcRemoveOrderMission, the missions are not closed here; only the papers are
            // removed.
            RemoveBoardItemList(removeList);
            if (AllBoardItemSeat.Find(it => it.boardItem != null) == null)
            {
                ClearIconStack();
            }
        }

        public bool HasOrderMission(int missionId)
        {
            var list = AllBoardItemSeat.FindAll(it => it.boardItem != null && it.boardItem.MissionId == missionId);
            return list.Count > 0;
        }

        public void ActionRemoveSpecifiedMission(int missionId, int count = 1)
        {
            if (count <= 0)
                return;

            // Unlike the NPC variants, the open paper can be removed here, and no daily counter
            // applies.
            var candidate = AllBoardItemSeat.FindAll(it => it.boardItem != null && it.boardItem.MissionId == missionId);

            var removeList = MathUtils.RandomPick(candidate, count).ToList();

            RemoveBoardItemList(removeList);
            if (AllBoardItemSeat.Find(it => it.boardItem != null) == null)
            {
                ClearIconStack();
            }
        }

        public void AddMission(Mission m, System.Random rand = null)
        {
            // Without a shared Random a new one is made, so callers that place several missions in
            // a row can pass one in.
            if (rand == null)
                rand = new System.Random();
            // Only the outer check touches the icon stack; each content entry then needs its own
            // free seat and is logged and skipped when none is left.
            if (HasEmptySeat)
            {
                AddOrRemoveIconStack(0, 0, -1);
                // One paper per choosable content entry, each carrying its own missionId and
                // chooseIndex.
                foreach (MissionContentBrief it in m.choosableContent)
                {
                    if (HasEmptySeat)
                    {
                        var boardItemPath = GenBoardItemPath(it.missionId);
                        CreateBoardItem(boardItemPath, it.missionId, it.chooseIndex, FindEmptySeat(rand), rand);
                    }
                    else
                    {
                        Debug.LogError("SceneItemMissionBoard not enough seat for mission! " + it.missionId + " " + it.chooseIndex);
                    }
                }
            }
            else
            {
                Debug.LogError("SceneItemMissionBoard not enough seat for mission! " + m.MissionId);
            }
        }

        public void RemoveMission(Mission m)
        {
            // Matches papers by the mission's InstanceID against their MissionId, removing every
            // paper of that mission.
            var boardItems = GetMissionBoardItem(m.InstanceID);
            RemoveBoardItemList(boardItems);
        }

        public void RemoveMissionIndex(Mission m)
        {
            // Removes only the paper whose choose index equals the mission's randomPickIndex.
            var removeItem = GetMissionBoardItemByIndex(m.InstanceID, m.randomPickIndex);
            RemoveBoardItem(removeItem);
        }

        public override void OnInteract(TriggerEventArg args)
        {
            // Steps that Exit undoes in matching order: camera focus, hidden player, pushed input
            // solution, time stop and cursor.
            Module<SceneItemManager>.Self.InteractItem(m_type, m_id);
            Module<SceneItemManager>.Self.curMissionBoard = this;
            MessageManager.Instance.Dispatch("OpenMissionBoard", null);
			// Interaction is turned off while the board is open; Exit turns it back on last.
			SetInteract(false);
            CameraManager.Instance.SendArgumentsToComponent("StartFocus", new CameraStartFocusArg().StartFocusConf(true, cameraPos.position, cameraPos.rotation, this));
            Module<Player>.Self.actor.AddVisible(hidePlayerModel);
            // Pushed here and popped in Exit, so each OnInteract must be paired with exactly one
            // Exit.
            Module<InputSolutionModule>.Self.Push(SolutionType.MissionBoard);
			Module<TimeManager>.Self.AddTimeStop(lockTime);
			MessageManager.Instance.Dispatch("SetCursor", new object[] {true, CursorLockMode.None});
			// Starts the selection at the first tracked paper, or none if the board is empty.
			InitSelect();
        }

        public void Exit()
        {
			SetInteract(false);
			OutLineEffectCtr.HideOutline();
            Module<Player>.Self.actor.RemoveVisible(hidePlayerModel);
            CameraManager.Instance.SendArgumentsToComponent("StartFocus", new CameraStartFocusArg().StopFocusConf(true, this));
            Module<InputSolutionModule>.Self.Pop();
			Module<TimeManager>.Self.RemoveTimeStop(lockTime);
			MessageManager.Instance.Dispatch("UiEmptyState", new object[] { false });
			MessageManager.Instance.Dispatch("SetCursor", new object[] {false, CursorLockMode.None});
            Module<SceneItemManager>.Self.curMissionBoard = null;
            // Clears any lock left by OnClick so the next session does not start locked.
            inputLock = false;
			SetInteract(true);
        }

        public MissionBoard.BoardItem selectBoardItem;
        /// <summary>
        /// Paper the player has opened with OnClick; NPC removal skips it, and OnAccept, OnCancel
        /// and OnCannotReceive clear it.
        /// </summary>
        MissionBoard.BoardItem showingBoardItem;
        /// <summary>
        /// Set by OnClick and cleared by OnAccept, OnCancel and Exit.
        /// </summary>
        public bool inputLock;

        public void InitSelect()
        {
            // Only allBoardItems order decides the first selection, not position.
            if (allBoardItems.Count > 0)
                selectBoardItem = allBoardItems[0];
            else
                selectBoardItem = null;
        }

        /// <summary>
        /// 智能瞄准
        /// 取射线命中的对象中第一个包含组件missionBoardItem的对象作为选择目标
        /// </summary>
        public void ToggleAim()
        {
            // Aiming works only while the custom cursor is shown.
            if (!CustomCursor.visible)
            {
                return;
            }
            
            var ray = UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit[] hitTargets = new RaycastHit[3];
            // Cleared first, so a ray that hits no paper leaves nothing selected.
            selectBoardItem = null;
            // At most 3 hits within 5 units, on layer mask 1 (layer 0 only).
            int number = Physics.RaycastNonAlloc(ray, hitTargets, 5f, 1);
            if (number > 0)
            {
                for (int i = 0; i < number; i++)
                {
                    //找到第一个包含组件的对象
                    var bitem = hitTargets[i].collider.gameObject;
                    // GetComponentInParent lets a hit on any child collider resolve to its paper.
                    selectBoardItem = bitem.GetComponentInParent<MissionBoard.BoardItem>();
                    if (selectBoardItem != null)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 选择左边的任务
        /// </summary>
        public void SelectLeft()
        {
            // The left and right steps choose the nearest paper on the x axis in local space. This
            // one picks the smallest x that is greater than the current x: from 0.2 with others at
            // 0.5, 0.3 and -0.1, it picks 0.3.
            if (selectBoardItem != null)
            {
                MissionBoard.BoardItem temp = null;
                foreach (MissionBoard.BoardItem item in allBoardItems)
                {
                    if (item != selectBoardItem)
                    {
                        if (item.transform.localPosition.x > selectBoardItem.transform.localPosition.x)
                        {
                            if (temp == null)
                            {
                                temp = item;
                            }
                            else
                            {
                                if (item.transform.localPosition.x < temp.transform.localPosition.x)
                                {
                                    temp = item;
                                }
                            }
                        }
                    }
                }
                // With no paper in that direction the selection stays the same.
                if (temp != null)
                {
                    selectBoardItem = temp;
                }
            }
            else
            {
                // With nothing selected, any direction selects the first tracked paper.
                if (allBoardItems.Count > 0)
                {
                    selectBoardItem = allBoardItems[0];
                }
            }
        }

        /// <summary>
        /// 选择右边的任务
        /// </summary>
        public void SelectRight()
        {
            if (selectBoardItem != null)
            {
                MissionBoard.BoardItem temp = null;
                foreach (MissionBoard.BoardItem item in allBoardItems)
                {
                    if (item != selectBoardItem)
                    {
                        // Mirror of SelectLeft: the largest x that is smaller than the current
                        // one, so from 0.2 with 0.5, 0.3 and -0.1 it picks -0.1.
                        if (item.transform.localPosition.x < selectBoardItem.transform.localPosition.x)
                        {
                            if (temp == null)
                            {
                                temp = item;
                            }
                            else
                            {
                                if (item.transform.localPosition.x > temp.transform.localPosition.x)
                                {
                                    temp = item;
                                }
                            }
                        }
                    }
                }
                if (temp != null)
                {
                    selectBoardItem = temp;
                }
            }
            else
            {
                if (allBoardItems.Count > 0)
                {
                    selectBoardItem = allBoardItems[0];
                }
            }
        }

        /// <summary>
        /// 选择上面的任务
        /// </summary>
        public void SelectUp()
        {
            if (selectBoardItem != null)
            {
                MissionBoard.BoardItem temp = null;
                foreach (MissionBoard.BoardItem item in allBoardItems)
                {
                    if (item != selectBoardItem)
                    {
                        // Picks the smallest local y above the current one; papers with equal y
                        // are never candidates.
                        if (item.transform.localPosition.y > selectBoardItem.transform.localPosition.y)
                        {
                            if (temp == null)
                            {
                                temp = item;
                            }
                            else
                            {
                                if (item.transform.localPosition.y < temp.transform.localPosition.y)
                                {
                                    temp = item;
                                }
                            }
                        }
                    }
                }
                if (temp != null)
                {
                    selectBoardItem = temp;
                }
            }
            else
            {
                if (allBoardItems.Count > 0)
                {
                    selectBoardItem = allBoardItems[0];
                }
            }
        }

        /// <summary>
        /// 选择下面的任务
        /// </summary>
        public void SelectDown()
        {
            if (selectBoardItem != null)
            {
                MissionBoard.BoardItem temp = null;
                foreach (MissionBoard.BoardItem item in allBoardItems)
                {
                    if (item != selectBoardItem)
                    {
                        // Picks the largest local y below the current one.
                        if (item.transform.localPosition.y < selectBoardItem.transform.localPosition.y)
                        {
                            if (temp == null)
                            {
                                temp = item;
                            }
                            else
                            {
                                if (item.transform.localPosition.y > temp.transform.localPosition.y)
                                {
                                    temp = item;
                                }
                            }
                        }
                    }
                }
                if (temp != null)
                {
                    selectBoardItem = temp;
                }
            }
            else
            {
                if (allBoardItems.Count > 0)
                {
                    selectBoardItem = allBoardItems[0];
                }
            }
        }
        
        public void UpdateShowSelect()
        {
            if (selectBoardItem != null)
            {
                // While the selected object is on the outline layer, the hide/add/show sequence is
                // skipped, so repeated calls with the same selection do not redo it.
                if (selectBoardItem.gameObject.layer != Layers.Outline)
                {
                    OutLineEffectCtr.HideOutline();
                    OutLineEffectCtr.AddOutLine(selectBoardItem.gameObject, false);
                    OutLineEffectCtr.ShowOutline();
                }
            }
            else
            {
                // With no selection, any outline is hidden.
                OutLineEffectCtr.HideOutline();
            }
        }

        public void OnClick()
        {
            if(selectBoardItem != null)
            {
                selectBoardItem.ShowConnectMission();
                // Marking the paper as showing keeps NPC removals from taking it while its mission
                // is displayed.
                showingBoardItem = selectBoardItem;
                ClearIconStack();
                inputLock = true;
            }
        }

        public void OnAccept(MissionContentBrief mcb)
        {
            inputLock = false;
            // OnCannotReceive is passed as StartMission's callback.
            Module<MissionManager>.Self.StartMission(mcb.missionId, mcb.chooseIndex, OnCannotReceive);
            MessageManager.Instance.Dispatch("SetCursor", new object[] { true, CursorLockMode.None });
            showingBoardItem = null;
        }

        public void OnCannotReceive(int index)
        {
            // The index argument is not used; the method only tidies the UI and clears the shown
            // paper.
            MessageManager.Instance.Dispatch("HideDialogChoice", null);
            MessageManager.Instance.Dispatch("SetCursor", new object[] { true, CursorLockMode.None });
            showingBoardItem = null;
        }

        public void OnCancel()
        {
            inputLock = false;
            MessageManager.Instance.Dispatch("SetCursor", new object[] { true, CursorLockMode.None });
            showingBoardItem = null;
        }

        void CheckVersionError()
        {
            // Runs only when recordVersion is above 0 and below 2018012500.
            if(Module<SceneItemManager>.Self.recordVersion > 0 && Module<SceneItemManager>.Self.recordVersion < 2018012500)
            {
                var maxCount = 4;
                //还在进行中的医学材料也需要占用一个数量
                if(Module<MissionManager>.Self.GetMissionRunning().Find(it=>it.InstanceID == MedicineCraftMissionId) != null)
                {
                    maxCount--;
                }
                // Each ended run of the medicine mission uses up one of the four, whatever its
                // result.
                maxCount -= Module<MissionManager>.Self.GetMissionEndTimes(MedicineCraftMissionId, MissionEndResult.AnyResult);
                var board = AllBoardItemSeat.FindAll(it => it.boardItem != null && it.boardItem.MissionId == MedicineCraftMissionId).Count;
                // Example: running, ended once, so maxCount = 4-1-1 = 2; three papers on the board
                // give dif 1, and the first matching seat is emptied.
                if (board != 0 && board > maxCount)
                {
                    var dif = board - maxCount;
                    foreach(var item in AllBoardItemSeat)
                    {
                        if(item.boardItem != null && item.boardItem.MissionId == MedicineCraftMissionId)
                        {
                            RemoveBoardItem(item);
                            dif--;
                        }
                        // Stops once enough papers are removed; if maxCount has gone negative, dif
                        // is larger than the paper count and every matching paper is removed.
                        if (dif <= 0)
                            break;
                    }
                }
            }
        }
    }
}

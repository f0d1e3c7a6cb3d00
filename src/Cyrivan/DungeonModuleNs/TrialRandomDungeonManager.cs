/*
 * Runs a multi-floor trial dungeon. CreateDungeon picks a difficulty rule and a random floor
 * count, advances the game clock, holds time with lockTime, hooks player death and loads the
 * "TrialDungeon" scenario. Each floor load clears monsters, treasure boxes, voxel terrain and
 * drops. The active TRD_Rule gets per-frame updates, kills and deaths, and decides when the next
 * door opens. SetNextFloorOpen and GoToNextFloor move through the floors and record clear progress
 * on the last one. Leaving "TrialDungeon" for any other scenario triggers ClearAll, which undoes
 * the run setup; only maxDifficulty and clearMaxDifficulty are saved.
 */
namespace Cyrivan.DungeonModuleNs
{
	using System.Collections.Generic;
	using System.Linq;

	using UnityEngine;

	using Cyrivan.ActorNs;
	using Cyrivan.ArchiveNs;
	using Cyrivan.OverrideDunGenPackage;
	using Cyrivan.ItemBoxNs;
	using Cyrivan.ItemDropNs;
	using Cyrivan.UISystemNs;
	using Cyrivan.ModuleNs;
	using Cyrivan.ScenarioNs;

	using Fenbemex;

	public class TrialRandomDungeonManager : ArchivableUpdatableModule<TrialRandomDungeonManager>
    {
        /// <summary>
        /// Version read from the save; Serialize writes TrialRandomDungeonConstants.curVersion
        /// rather than this field.
        /// </summary>
        public int recordVersion = 0;
        /// <summary>
        /// Highest difficulty the player may pick; SetNextFloorOpen raises it to one above a
        /// cleared difficulty.
        /// </summary>
        public int maxDifficulty = 1;
        /// <summary>
        /// Highest difficulty cleared so far; zero means none has been cleared.
        /// </summary>
        public int clearMaxDifficulty = 0;
        public int curFloor = 1;
        public int floorCount = 1;
        /// <summary>
        /// Room-length cap for the current floor, set by GenMaxLength.
        /// </summary>
        public int curMaxLength = 1;
        public float totalTime = 0.0f;
        public TrialRandomDungeonController controller = null;

		public List<MonsterData> monsterList = new List<MonsterData>();
		public NextFloorEntrance nextFloorEntrance = null;

	    /// <summary>
	    /// Every spawned monster actor, kept after it dies so DestroyAllActor and KillAllMonster
	    /// can still reach it; monsterList loses entries as monsters die.
	    /// </summary>
	    private List<ActorNs.Actor> MonsterListForDelete = new List<ActorNs.Actor>();

        /// <summary>
        /// How many recent first-room names AddFirstRoom keeps.
        /// </summary>
        private const int NoRepeatCount = 2;
        private List<string> firstRoom = new List<string>();
		public TRD_Rule rule = null;
        /// <summary>
        /// Monster total for the run, raised by AddMonster and AddMonsterCount; killedMonsterCount
        /// rises through RemoveMonster and RemoveMonsterCount.
        /// </summary>
        public int maxMonsterCount = 0;
        public int killedMonsterCount = 0;
        public TrialRandomDungeonRuleData basicRule = null;
        public bool inLock = false;

        /// <summary>
        /// Handle passed to the TimeManager time-stop calls; CreateDungeon adds it and ClearAll
        /// removes it.
        /// </summary>
        public BoolTrue lockTime = new BoolTrue();

        public List<ItemBox> treasureBoxList = new List<ItemBox>();

        protected override void OnLoad()
        {
			base.OnLoad ();

			// Rule data is loaded here so CreateDungeon and the difficulty queries can read it;
			// OnRelease clears it again.
			TrialRandomDungeonRuleData.LoadDataBase();

			// Scene load events drive floor setup and run teardown; OnRelease removes the same two
			// handlers.
			Module<ScenarioModule>.Self.EndLoadEventor += OnSceneLoaded;
			Module<ScenarioModule>.Self.BeginLoadEventor += OnSceneLeft;
		}

        protected override void OnRelease()
        {
			base.OnRelease ();

			TrialRandomDungeonRuleData.ClearData();

			Module<ScenarioModule>.Self.EndLoadEventor -= OnSceneLoaded;
			Module<ScenarioModule>.Self.BeginLoadEventor -= OnSceneLeft;
		}

		protected override void Deserialize(System.IO.BinaryReader r)
		{
            // Read order must match Serialize: version, max difficulty, cleared difficulty, each
            // as an Int32.
            recordVersion = r.ReadInt32();
            maxDifficulty = r.ReadInt32();
            clearMaxDifficulty = r.ReadInt32();
		}

		protected override void Serialize(System.IO.BinaryWriter w)
		{
            w.Write(TrialRandomDungeonConstants.curVersion);
            w.Write(maxDifficulty);
            w.Write(clearMaxDifficulty);
        }

		/// <summary>
		/// The active rule gets a tick every frame; between runs rule is null and nothing happens.
		/// </summary>
		protected override void Update ()
		{
			if (rule != null)
			{
				rule.Update();
			}
		}

		protected override void OnInit ()
		{
			base.OnInit ();

			// Resets run state and progress to defaults: max difficulty 1 and nothing cleared.
			recordVersion = 0;
			totalTime = 0;
			curFloor = 1;
			floorCount = 1;
			curMaxLength = 1;
			controller = null;
			monsterList = new List<MonsterData>();
			nextFloorEntrance = null;
			MonsterListForDelete = new List<ActorNs.Actor>();
			firstRoom = new List<string>();
			rule = null;
			maxMonsterCount = 0;
			killedMonsterCount = 0;
			maxDifficulty = 1;
			clearMaxDifficulty = 0;
		}

		/// <summary>
		/// Drops the rule and the first-room history; progress fields keep their values.
		/// </summary>
		protected override void OnTerminate ()
		{
			base.OnTerminate ();

			firstRoom = new List<string>();

			if (rule != null)
			{
				rule.Clear();
				rule = null;
			}
		}

		/// <summary>
		/// Needs controller and its DunGen to be set; returns null while no start room exists.
		/// </summary>
		public LevelSelectorPlayerTargetInteract StartRoomSelector
		{
			get
			{
				if (controller.DunGen.StartRoom != null)
					return controller.DunGen.StartRoom.GetComponentInChildren<LevelSelectorPlayerTargetInteract>();
				return null;
			}
		}

		/// <summary>
		/// These bounds come from basicRule, so the properties below only work after CreateDungeon
		/// has set it.
		/// </summary>
		public int MinFloorCount
		{
			get { return basicRule.floorCount.id0; }
		}

		public int MaxFloorCount
		{
			get { return basicRule.floorCount.id1; }
		}

		public int ReviveMaxCount
		{
			get { return basicRule.reviveMaxCount; }
		}

		public int CurDifficulty
		{
			get { return basicRule.id; }
		}

		public void CreateDungeon(int difficulty = 1)
		{
			maxMonsterCount = 0;
			killedMonsterCount = 0;
			basicRule = TrialRandomDungeonRuleData.GetRefData(difficulty);
			rule = TRD_RuleController.GenRule(basicRule);

			curFloor = 1;
			// Integer Random.Range excludes its upper bound, hence the +1: a range of 2 to 4
			// yields 2, 3 or 4 floors.
			floorCount = UnityEngine.Random.Range(MinFloorCount, MaxFloorCount + 1);

			GenMaxLength();

            // Advances the in-game clock by the minutes this difficulty needs, then the run timer
            // starts again at zero.
            JumpTime(CurDifficulty);

            totalTime = 0;

            // lockTime is removed before it is added again, and ClearAll removes it when the run
            // ends.
            Module<TimeManager>.Self.RemoveTimeStop(lockTime);
            Module<TimeManager>.Self.AddTimeStop(lockTime);

            // A death in the run goes to the rule, not to the death panel.
            Module<Player>.Self.OnPrePlayerKilled -= OnPlayerKilled;
            Module<Player>.Self.OnPrePlayerKilled += OnPlayerKilled;

			firstRoom = new List<string>();

			LoadDungeonScene();

			Debug.Log(string.Format("生成了一个多层副本，难度：{0}，层数：{1}，当前层最大长度{2}", difficulty, floorCount, curMaxLength));
		}

		/// <summary>
		/// The last floor always gets length 1 and the first floor gets maxLength.id0. Floors in
		/// between interpolate toward id1 by (curFloor-1)/(floorCount-1); with 5 floors, floor 3
		/// gets t = 2/4 = 0.5, halfway between the two. The last-floor test comes first, so a
		/// one-floor run never divides by zero.
		/// </summary>
		private void GenMaxLength()
		{
			if (curFloor == floorCount)
			{
				curMaxLength = 1;
			}
			else if (curFloor == 1)
			{
				curMaxLength = basicRule.maxLength.id0;
			}
			else
			{
				curMaxLength = MathUtils.GetLinearInterpolationValue(basicRule.maxLength.id0, basicRule.maxLength.id1, (float)(curFloor - 1) / (float)(floorCount - 1));
			}
		}

		/// <summary>
		/// True once the current difficulty reaches the highest id in the rule data.
		/// </summary>
		public bool IsLastDifficulty()
		{
			return CurDifficulty >= TrialRandomDungeonRuleData.maxId;
		}

		public bool IsBossFloor()
		{
			return curFloor == floorCount;
		}

		public OverrideDunGen_Room[] GetBossRoom()
		{
			// bossRoom names either a room pack asset or a Resources folder; when no pack loads,
			// every room under that path is loaded instead.
			OverrideDunGen_RoomPack pack = Resources.Load<OverrideDunGen_RoomPack>(basicRule.bossRoom);
			if (pack != null)
			{
				return pack.rooms;
			}
			else
			{
				return Resources.LoadAll<OverrideDunGen_Room>(basicRule.bossRoom);
			}
		}

		/// <summary>
		/// Called when a floor's goal is met. Before the last floor it only logs; on the last floor
		/// it adds the floor time, finishes the rule and records clear progress.
		/// </summary>
		public void SetNextFloorOpen()
		{
			if (curFloor < floorCount)
			{
				Debug.Log("下一层的入口打开了！");
			}
			else
			{
				if (!IsLastDifficulty())
				{
					CollectSummaryData();

					rule.FinishLevel();

					if (clearMaxDifficulty < CurDifficulty)
					{
						clearMaxDifficulty = CurDifficulty;
					}

					// Unlocks the next difficulty: clearing difficulty 2 while maxDifficulty is 2
					// sets it to 3, and a higher existing value is kept.
					if (maxDifficulty <= CurDifficulty)
					{
						maxDifficulty = CurDifficulty + 1;
					}

					Debug.Log("下一个难度开启啦！");
				}
				else
				{
					CollectSummaryData();

					rule.FinishLevel();

					if (clearMaxDifficulty < CurDifficulty)
					{
						clearMaxDifficulty = CurDifficulty;
					}

					Debug.Log("最高难度了，没有更多啦！");
				}
			}
		}

		/// <summary>
		/// Below the last floor, moves down one floor, recomputes the length cap, adds the floor
		/// time and reloads the scene. On the last floor it opens the dungeon level-select UI
		/// unless that UI is already showing.
		/// </summary>
		public void GoToNextFloor()
		{
			if (curFloor < floorCount)
			{
				++curFloor;

				GenMaxLength();

                Debug.Log("下楼啦！新的一层可随机最大长度：" + curMaxLength);

                CollectSummaryData();

                LoadDungeonScene();
            }
			else
			{
				if (UIStateMgr.Instance.currentState.type != UIStateMgr.StateType.LevelSelect)
				{
					UIStateMgr.Instance.ChangeStateByType(UIStateMgr.StateType.LevelSelect, false, new object[]
					{
						LevelSelectorUI.StateEnum.Dungeon
					});
				}
			}
		}

		/// <summary>
		/// True when the minutes left before forced sleep exceed the minutes the difficulty needs;
		/// an exact match counts as not enough.
		/// </summary>
		public bool CheckTimeEnough(int difficulty)
		{
			return (Module<TimeManager>.Self.GetForceSleepTime(Module<TimeManager>.Self.DateTime) - Module<TimeManager>.Self.DateTime).TotalMinutes > TrialRandomDungeonRuleData.GetNeedTime(difficulty);
		}

        public void JumpTime(int difficulty)
        {
            var time = Module<TimeManager>.Self.DateTime.AddMinutes(TrialRandomDungeonRuleData.GetNeedTime(difficulty));
            Module<TimeManager>.Self.JumpToTime(time, TimeManager.JumpingType.System);
        }

        private void LoadDungeonScene()
        {
			// Starts a new list for each floor, while ClearCurFloor empties MonsterListForDelete.
			monsterList = new List<MonsterData>();

			if (curFloor == floorCount)
			{
				Debug.Log("Boss层啦!");
			}

            ClearCurFloor();

            // Loads "TrialDungeon" even when the player is already in it; because the destination
            // is "TrialDungeon", OnSceneLeft skips ClearAll and the rule survives the floor
            // change.
            Module<ScenarioModule>.Self.LoadScenario(new PortalData
            {
                disableJsonData = true,
				fromScenario = Module<ScenarioModule>.Self.CurrentScenarioName,
                toScenario = "TrialDungeon",
                portalIndex = 0,
                toPosRots = new PortalData.PosRot[1]{ new PortalData.PosRot() }
            });
        }

        void OnSceneLoaded(ScenarioModule.Arg arg)
        {
            if (arg.scenarioName == "TrialDungeon")
            {
                SetPlayerSpawn();
            }
        }

        private void OnSceneLeft(ScenarioModule.Arg arg)
        {
			if (arg.scenarioName != "TrialDungeon" && arg.fromSceneName == "TrialDungeon")
			{
                ClearAll();
            }
        }

        public void CollectSummaryData()
        {
            // Adds the controller's time for the current floor; controller must be set.
            totalTime += controller.GetTakeTime;
        }

        private void ClearCurFloor()
        {
			DestroyAllActor();

            DestroyAllTreasureBox();

            DestroyVoxelData();

			Module<ItemDropManager>.Self.ClearDropItem("TrialDungeon");
		}

		/// <summary>
		/// Ends the run: clears player buffs, destroys floor content, releases the time hold,
		/// unhooks the death handler, clears the rule and exits battle.
		/// </summary>
		private void ClearAll()
		{
			if (Module<Player>.Self.actor != null)
			{
				Module<Player>.Self.actor.buff.Clear();
			}

			DestroyAllActor();

			DestroyAllTreasureBox();

			DestroyVoxelData();

			firstRoom = new List<string>();

			Module<TimeManager>.Self.RemoveTimeStop(lockTime);

			Module<Player>.Self.OnPrePlayerKilled -= OnPlayerKilled;

			Module<ItemDropManager>.Self.ClearDropItem("TrialDungeon");

			if (rule != null)
			{
				rule.Clear();
				rule = null;
			}

            Singleton<Cyrivan.BattleNs.BattleMgr>.Self.Exit();
        }

		private void SetPlayerSpawn()
		{

		}

		/// <summary>
		/// Counts the monster toward maxMonsterCount. AddMonsterActorOnly tracks the actor without
		/// counting it, for callers that set the total through AddMonsterCount.
		/// </summary>
		public void AddMonster(ActorNs.Actor actor , TrialDungeonMonsterConfInfo refData)
		{
			monsterList.Add(new MonsterData(actor, refData));
			MonsterListForDelete.Add(actor);
            maxMonsterCount++;
        }

        public void AddMonsterActorOnly(ActorNs.Actor actor, TrialDungeonMonsterConfInfo refData)
        {
            monsterList.Add(new MonsterData(actor, refData));
            MonsterListForDelete.Add(actor);
        }

        public void DestroyAllActor()
		{
            // Null entries are skipped, and nothing is destroyed when ActorMgr has no instance,
            // yet the list is still cleared afterwards.
            foreach (var actor in MonsterListForDelete)
            {
                if (actor == null)
                {
                    continue;
                }
                if (ActorMgr.Instance != null)
                {
                    ActorMgr.Instance.Destroy(actor);
                }
            }
            MonsterListForDelete.Clear();
        }

        public void AddTreasureBox(ItemBox treasureBox)
        {
            treasureBoxList.Add(treasureBox);
        }

        public void DestroyAllTreasureBox()
        {
            foreach (var treasureBox in treasureBoxList)
            {
                if (treasureBox == null)
                {
                    continue;
                }
                treasureBox.DestroyObj();
            }
            treasureBoxList.Clear();
        }

        private void DestroyVoxelData()
        {
            VoxelTerrainUtils.Clear();
        }

        public void AddMonsterCount(int count)
        {
            maxMonsterCount += count;
        }

        /// <summary>
        /// Removes every entry with that actor id, then counts one kill and lets the rule decide
        /// whether the door opens.
        /// </summary>
        public void RemoveMonster(int id)
        {
            monsterList.RemoveAll(it => it.actor.id == id);
            killedMonsterCount++;
            
            CheckNextDoorOpen();
        }

        public void RemoveMonsterCount(int count)
        {
            killedMonsterCount += count;
            
            CheckNextDoorOpen();
        }

        public void MonsterBeKilledCBMethod(KillEventArg arg)
        {
            RemoveMonster(arg.actor.id);
        }

        public void RegistNextEntrance(NextFloorEntrance entrance)
        {
            nextFloorEntrance = entrance;
        }

        public void UnRegistNextEntrance(NextFloorEntrance entrance)
        {
            if (nextFloorEntrance == entrance)
                nextFloorEntrance = null;
        }

        /// <summary>
        /// Locks both the next-floor entrance and the start-room selector when they exist; inLock
        /// records the state.
        /// </summary>
        public void LockDoor()
        {
            if (nextFloorEntrance != null)
                nextFloorEntrance.LockInteract();
            
            if (StartRoomSelector != null)
                StartRoomSelector.LockInteract();

            inLock = true;
        }

        public void UnLockDoor()
        {
            if (nextFloorEntrance != null)
                nextFloorEntrance.UnLockInteract();

            if (StartRoomSelector != null)
                StartRoomSelector.UnLockInteract();

            inLock = false;
        }
        
        /// <summary>
        /// Hands the rule its revive limit from basicRule.
        /// </summary>
        public void InitRule()
        {
            if (rule != null)
            {
                rule.InitRule(ReviveMaxCount);
            }
        }

        public bool OnPlayerKilled()
        {
            if (rule != null)
            {
                rule.PlayerKilled();
            }
            return false;
        }

        public void CheckNextDoorOpen()
        {
            if (rule != null)
            {
                rule.CheckNextDoorOpen();
            }
        }

        public void OnKilledMonster(ActorNs.Actor actor)
        {
            // Looked up before RemoveMonster drops the entry; md is null when the actor was never
            // in monsterList.
            MonsterData md = monsterList.Find(it => it.actor == actor);
			RemoveMonster(actor.id);
			if (rule != null)
			{
				rule.OnKilledMonster(md);
			}
		}

		public void ShowUI()
		{
			if (rule != null)
			{
				rule.ShowUI();
			}
		}

        /// <summary>
        /// Only a KillAllMonsterInTime rule has a timer to extend; under any other rule the bonus
        /// is ignored.
        /// </summary>
        public void AddBonusTime(float bonusTime)
        {
            if(rule != null)
            {
                if(rule is TRD_Rule_KillAllMonsterInTime)
                {
                    var rule_t = rule as TRD_Rule_KillAllMonsterInTime;
                    rule_t.AddBonusTime(bonusTime);
                }
            }
        }

        public void RevertAllTrigger()
		{
			if (controller.DunGen != null && controller.DunGen.CreatedRoomList != null)
			{
				foreach (var room in controller.DunGen.CreatedRoomList)
				{
					room.RevertTrigger();
				}
			}
		}

		public void RecoverAllMonster()
		{
			if (monsterList != null && monsterList.Count > 0)
			{
				foreach (var md in monsterList)
				{
					if (md.actor != null)
					{
						md.actor.SetHpAsMax(1f);
					}
				}
			}
		}

		public List<OverrideDunGen_Room> GetRoomList(string path)
		{
			// This local shadows the rule field. Rooms from every group whose Level equals the
			// current difficulty are merged, and Distinct drops rooms that appear in more than one
			// group.
			RoomGroupMgr rule = Resources.Load<RoomGroupMgr>(path);
            List<RoomLevelGroup> levelGroup = rule.roomLevelGroupList.FindAll(it => it.Level == CurDifficulty);
            List<OverrideDunGen_Room> rigger = new List<OverrideDunGen_Room>();
            foreach (RoomLevelGroup rlg in levelGroup)
            {
                rigger.AddRange(rlg.roomGroup);
            }
            rigger = rigger.Distinct().ToList();
            return rigger;
		}

        /// <summary>
        /// Keeps the last NoRepeatCount names: adding A, B, C leaves B, C, so HasFirstRoom reports
        /// only recently used first rooms.
        /// </summary>
        public void AddFirstRoom(string roomName)
        {
            firstRoom.Add(roomName);
            if (firstRoom.Count > NoRepeatCount)
            {
                firstRoom.RemoveAt(0);
            }
        }

        public bool HasFirstRoom(string roomName)
        {
            return firstRoom.Contains(roomName);
        }
                

        public void KillAllMonster()
        {
            foreach (var monster in MonsterListForDelete)
            {
                monster.Kill();
            }
        }

        
        public int CurFloor
        {
            get { return curFloor; }
        }
        public int FloorCount
        {
            get { return floorCount; }
        }
        
        public int KilledMonsterCount
        {
            get { return killedMonsterCount; }
        }

        public int MaxMonsterCount
        {
            get { return maxMonsterCount; }
        }

        public int MaxLevel
        {
            get { return maxDifficulty; }
        }

        public int ClearMaxLevel
        {
            get { return clearMaxDifficulty; }
        }

        public float TotalTime
        {
            get { return totalTime; }
        }
        
        /// <summary>
        /// Returns -1 when no rule is active.
        /// </summary>
        public int ReviveCount
        {
            get
            {
                if(rule != null)
                {
                    return rule.reviveCount;
                }
                return -1;
            }
        }

        public bool HasLimitedTime()
        {
            if (rule == null)
            {
                return false;
            }
            else
            {
                return rule.HasLimitedTime();
            }
        }

        /// <summary>
        /// Gives the time left only for a KillAllMonsterInTime rule that reports a limit; otherwise
        /// it returns 0.
        /// </summary>
        public float GetLimitedTime()
        {
            if (HasLimitedTime())
            {
                if(rule is TRD_Rule_KillAllMonsterInTime)
                {
                    var rule_t = rule as TRD_Rule_KillAllMonsterInTime;
                    return rule_t.LeftTime;
                }
            }
            return 0f;
        }

        /// <summary>
        /// Unlocks every difficulty and marks all but the highest as cleared.
        /// </summary>
        public void CheatOpenAllFloor()
        {
            maxDifficulty = TrialRandomDungeonRuleData.maxId;
            clearMaxDifficulty = TrialRandomDungeonRuleData.maxId-1;
        }
    }
}

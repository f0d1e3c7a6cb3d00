using System.Collections.Generic;
using System.IO;
using Commonder;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.ArchiveNs;
using Cyrivan.DungeonModuleNs;
using Cyrivan.FavorSystemNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.ItemSystem;
using Cyrivan.MailNs;
using Cyrivan.ModuleNs;
using Cyrivan.NminiGamesNs;
using Cyrivan.ScenarioNs;
using Cyrivan.TreeNs;
using Cyrivan.UISystemNs;
using InControl;
using MiniGame.DrawLine;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The debug console as the game has it: CCC_Cmd on the start object registers its commands on
    // the first frame, and typed lines run through Cmd.Self.Execute as the host hands them on.
    public class DebugConsoleTests
    {
        static StartedGame Start()
        {
            StartedGame game = new StartedGame();
            EngineLoop.Tick(0.02f);
            EngineLoop.Tick(0.02f);
            return game;
        }

        [Fact]
        public void TheStartsConsoleRunsItemAndClockCommandsAndRefusesBadLines()
        {
            using (Start())
            {
                string help = null;
                Application.LogCallback log = (text, stack, type) => help = text;
                Application.logMessageReceived += log;
                Assert.True(Cmd.Self.Execute("help"));
                Application.logMessageReceived -= log;
                Assert.Equal(104, help.TrimEnd('\n').Split('\n').Length);

                ItemBag bag = Module<Player>.Self.bag;
                int money = bag.Money;
                Assert.True(Cmd.Self.Execute("AddMoney 250"));
                Assert.True(Cmd.Self.Execute("addpackageitem 2000001 3"));
                Assert.Equal(money + 250, bag.Money);
                Assert.Equal(3, bag.GetItemCount(2000001));

                Assert.False(Cmd.Self.Execute("AddMoney lots"));
                Assert.False(Cmd.Self.Execute("AddMoney"));
                Assert.Equal(money + 250, bag.Money);

                Assert.True(Cmd.Self.Execute("PauseTime"));
                Assert.True(TimeManager.Self.TimeStoped);
                Assert.True(Cmd.Self.Execute("ResumeTime"));
                Assert.False(TimeManager.Self.TimeStoped);

                Assert.True(Cmd.Self.Execute("SetDate 2 3 4"));
                Assert.Equal(2, TimeManager.Self.DateTime.Year);
                Assert.Equal(3, TimeManager.Self.DateTime.Month);
                Assert.Equal(4, TimeManager.Self.DateTime.Day);
            }
        }

        [Fact]
        public void TwoConsoleCutscenesInARowEachEndAndLeaveEscWorking()
        {
            using (Start())
            {
                UIStateMgr ui = UIStateMgr.Instance;
                // Typed one after the other, a line a frame as the console takes them.
                Assert.True(Cmd.Self.Execute("ShowCG"));
                EngineLoop.Tick(0.02f);
                Assert.True(Cmd.Self.Execute("ShowCG002"));
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                Assert.Equal(UIStateMgr.StateType.Play, ui.currentState.type);
                Assert.Equal(SolutionType.Gaming, InputSolutionModule.Self.Current);
                InputManager.SetKey(Key.Escape, true);
                EngineLoop.Tick(0.02f);
                InputManager.SetKey(Key.Escape, false);
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                Assert.Equal(UIStateMgr.StateType.EscPanel, ui.currentState.type);
            }
        }

        [Fact]
        public void TheConsolesItemPacksPutTheirItemsInTheBag()
        {
            using (Start())
            {
                ItemBag bag = Module<Player>.Self.bag;
                foreach (string line in new[] { "AddToolItem", "AddFarmItemPack", "AddFishingItem", "AddCompoundBook" })
                {
                    Assert.True(Cmd.Self.Execute(line));
                }
                foreach (int id in new[] { 1004001, 1007001, 1001001, 1000001, 1000005, 1000007, 1005002, 5000110, 5000113, 5000135, 5000137, 5000138 })
                {
                    Assert.Equal(1, bag.GetItemCount(id));
                }
                Assert.Equal(2, bag.GetItemCount(1005001));
                Assert.Equal(20, bag.GetItemCount(6000001));
                Assert.Equal(999, bag.GetItemCount(2030001));
            }
        }

        [Fact]
        public void TheUiTogglesHideAndShowTheirRoots()
        {
            using (Start())
            {
                Transform root = UIStateComm.Instance.transform;
                Assert.True(Cmd.Self.Execute("SetAllUIActive false"));
                Assert.Equal(0f, root.GetComponent<CanvasGroup>().alpha);
                Assert.True(Cmd.Self.Execute("SetAllUIActive true"));
                Assert.Equal(1f, root.GetComponent<CanvasGroup>().alpha);

                Assert.True(Cmd.Self.Execute("SetIndicatorUIActive false"));
                Assert.Equal(0f, root.Find("FocusUI").GetComponent<CanvasGroup>().alpha);
                Assert.False(root.Find("Actor3DUI").gameObject.activeSelf);
                Assert.True(Cmd.Self.Execute("SetIndicatorUIActive true"));
                Assert.Equal(1f, root.Find("FocusUI").GetComponent<CanvasGroup>().alpha);
                Assert.True(root.Find("Actor3DUI").gameObject.activeSelf);

                Assert.True(Cmd.Self.Execute("SetInteractHintUIActive false"));
                Assert.Equal(0f, root.Find("FocusUI/Tooltips").GetComponent<CanvasGroup>().alpha);
            }
        }

        [Fact]
        public void KillAndReviveFindTheActorByIdAndLeaveAnUnknownIdAlone()
        {
            using (Start())
            {
                ScenarioModule.Self.LoadScenario(Scenes.Main);
                EngineLoop.Tick(0.02f);
                Actor monster = ActorMgr.Self.CreateActor(500, 3000001, Scenes.Main, false);
                EngineLoop.Tick(0.02f);

                Assert.True(Cmd.Self.Execute("KillActor 501"));
                Assert.True(Cmd.Self.Execute("KillActor 500"));
                EngineLoop.Tick(0.02f);
                Assert.False(monster.alive);
                Assert.True(Module<Player>.Self.actor.alive);

                Assert.True(Cmd.Self.Execute("ReviveActor 500"));
                Assert.True(monster.alive);
            }
        }

        [Fact]
        public void TheFavorDebuggerIsAddedOnceToTheRootAndTakenAway()
        {
            using (Start())
            {
                Assert.True(Cmd.Self.Execute("ShowFavorDebuger"));
                Assert.True(Cmd.Self.Execute("ShowFavorDebuger"));
                Assert.Single(TransRoot.self.GetComponents<FavorManagerDebuger>());
                Assert.True(Cmd.Self.Execute("HideFavorDebuger"));
                EngineLoop.Tick(0.02f);
                Assert.Empty(TransRoot.self.GetComponents<FavorManagerDebuger>());
                Assert.True(Cmd.Self.Execute("HideFavorDebuger"));
            }
        }

        [Fact]
        public void DrawLineSetsItsBoardAtThePlayerWithItsInputAndLeavingTakesThemBack()
        {
            using (Start())
            {
                SolutionType before = Module<InputSolutionModule>.Self.Current;
                Assert.True(Cmd.Self.Execute("DrawLine"));
                DrawLineGame game = Assert.IsType<DrawLineGame>(Module<MiniGameMgr>.Self.CurGame);
                Assert.Equal(SolutionType.DrawLineGame, Module<InputSolutionModule>.Self.Current);
                Assert.Same(Module<MiniGameMgr>.Self.MiniGamesRoot, game.Board.transform.parent);
                Assert.Equal(Module<Player>.Self.actor.transform.position, game.Board.transform.position);

                Module<MiniGameMgr>.Self.Exit();
                Assert.Null(Module<MiniGameMgr>.Self.CurGame);
                Assert.Equal(before, Module<InputSolutionModule>.Self.Current);
                Assert.Null(game.Board);
            }
        }

        [Fact]
        public void FeatureTextsShowAnAmountAsWrittenAndARatioAsAPercent()
        {
            using (Start())
            {
                List<string> logged = new List<string>();
                Application.LogCallback log = (text, stack, type) => logged.Add(text);
                Application.logMessageReceived += log;
                try
                {
                    Assert.True(Cmd.Self.Execute("TestFeatureDesc"));
                }
                finally
                {
                    Application.logMessageReceived -= log;
                }
                Assert.Equal(new[] { "攻击力 + 52", "攻击力 + 50%", "暴击率 + 50%", "暴击率 + 50%" }, logged);
            }
        }

        [Fact]
        public void MailTreeStyleAndFishingCheatCommandsReachTheirModules()
        {
            using (Start())
            {
                Assert.True(Cmd.Self.Execute("AddMailByID 1"));
                Assert.Single(Module<MailManager>.Self.MailList);

                Assert.True(Cmd.Self.Execute("TreeSwitchPrototype"));
                Assert.Equal("MBad_Spring", Module<TreesManager>.Self.GetPrototypeName());
                Assert.True(Cmd.Self.Execute("TreeSwitchRestore"));
                Assert.Equal("Spring", Module<TreesManager>.Self.GetPrototypeName());

                Assert.True(Cmd.Self.Execute("CheatFishing 1"));
                Assert.True(Module<MiniGameMgr>.Self.cheatFlag);
                Assert.True(Cmd.Self.Execute("CheatFishing 2"));
                Assert.False(Module<MiniGameMgr>.Self.cheatFlag);
            }
        }

        [Fact]
        public void ADugVoxelDungeonIsKeptWhenLeftAndSavedUntilTheConsoleResetsIt()
        {
            using (Start())
            {
                VoxelTerrainManager terrain = new GameObject("Terrain").AddComponent<VoxelTerrainManager>();
                ScenarioModule.Self.LoadScenario(Scenes.Voxeldungeon);
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                VoxelTerrainUtils.WriteVoxel(1, 2, 3, 5);
                ScenarioModule.Self.LoadScenario(Scenes.Main);
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                VoxelDungeonManager dungeons = Module<VoxelDungeonManager>.Self;
                Assert.True(dungeons.HasVoxelDungeonData(Scenes.Voxeldungeon));
                Singleton<Archive>.Instance.SaveCurPlayer();
                Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());

                VoxelTerrainUtils.Clear();
                ScenarioModule.Self.LoadScenario(Scenes.Voxeldungeon);
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                Assert.Equal(5, VoxelTerrainUtils.ReadVoxel(1, 2, 3).Type);

                Assert.True(Cmd.Self.Execute("ResetDynamicRoomScene VoxelDungeon"));
                Assert.False(dungeons.HasVoxelDungeonData(Scenes.Voxeldungeon));
                Object.Destroy(terrain.gameObject);
            }
        }

        [Fact]
        public void BreakableGroupsComeBackFromTheSaveThroughTheirJson()
        {
            using (Start())
            {
                DynamicItemMgr items = Module<DynamicItemMgr>.Self;
                int group = items.GetNewGroupId();
                items.AddGroup(group, new Vector3(1f, 2f, 3f), new Vector3(0f, 90f, 0f), "DefaultConfig", 2);
                items.ChangeItemHp(group, 1, 40f);
                items.ChangeItemHp(group, 2, 0f);
                Singleton<Archive>.Instance.SaveCurPlayer();

                items.RemoveGroup(group);
                Assert.Null(items.GetGroupPosAndRot(group));
                Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());

                DynamicItemConfig config = items.GetGroupPosAndRot(group);
                Assert.Equal(new Vector3(1f, 2f, 3f), config.pos);
                Assert.Equal(new Vector3(0f, 90f, 0f), config.rot);
                Assert.Equal("DefaultConfig", config.config);
                Assert.Equal(2, config.dropType);
                Assert.Equal(40f, items.GetItemHp(group, 1));
                Assert.Equal(0f, items.GetItemHp(group, 2));
                Assert.Equal(-999f, items.GetItemHp(group, 3));
                Assert.NotEqual(group, items.GetNewGroupId());
            }
        }
    }
}

namespace Game.Tests
{
    using System.Xml;
    using Cyrivan.ActorNs;
    using Cyrivan.ClashNs;
    using Cyrivan.DungeonModuleNs;
    using Cyrivan.GearSystem;
    using Cyrivan.Missions;
    using Cyrivan.ScenarioNs;
    using Cyrivan.SkillNs;
    using Cyrivan.Spawn;
    using MiraFen;

    // The last world files as the game joins them: the stone groups and buckets of the dungeons,
    // the laser gear, the pick-up guide tip and the areas the story scripts wait for.
    public class ConsoleAreaWorldTests
    {
        static void Hit(DynamicItemTarget target, float value, bool beatsDefence)
        {
            ((ISkillReceivable)target).ApplyHpChange(null, new HpChange { value = value, atkGreaterThanDfc = beatsDefence }, null);
        }

        [Fact]
        public void AStoneGroupIsBuiltFromItsLayoutKeepsItsStonesHpAndReportsWhenEmpty()
        {
            using (new StartedGame())
            {
                GameObject go = new GameObject("Stones");
                DStoneItemCtr stones = go.AddComponent<DStoneItemCtr>();
                int group = stones.AddGroup();
                int emptied = -1;
                stones.OnGroupDestroy += id => emptied = id;
                Assert.Equal(2, go.transform.childCount);
                Assert.Equal("Stone", go.transform.GetChild(0).tag);
                Assert.Equal(new Vector3(2f, 0f, 0f), go.transform.GetChild(1).localPosition);
                EngineLoop.Tick(0.02f);

                DStoneItemTarget first = go.transform.GetChild(0).GetComponent<DStoneItemTarget>();
                Hit(first, -60f, false);
                Assert.Equal(-999f, Module<DynamicItemMgr>.Self.GetItemHp(group, 1));
                Hit(first, -60f, true);
                Assert.Equal(40f, Module<DynamicItemMgr>.Self.GetItemHp(group, 1));
                Hit(first, -60f, true);
                Assert.Equal(0f, Module<DynamicItemMgr>.Self.GetItemHp(group, 1));
                EngineLoop.Tick(0.02f);
                Assert.Equal(1, go.transform.childCount);
                Assert.Equal(-1, emptied);

                Assert.True(stones.LoadGroup(group));
                EngineLoop.Tick(0.02f);
                Assert.Equal(1, go.transform.childCount);
                DStoneItemTarget second = go.transform.GetChild(0).GetComponent<DStoneItemTarget>();
                Assert.Equal(2, second.ItemId);
                Hit(second, -101f, true);
                Assert.Equal(group, emptied);
                Assert.False(stones.LoadGroup(group + 1));
            }
        }

        [Fact]
        public void BreakingABucketAddsItsBonusTimeToTheTrialFloor()
        {
            using (new StartedGame())
            {
                TRD_Rule_KillAllMonsterInTime rule = new TRD_Rule_KillAllMonsterInTime();
                rule.InitRule(1);
                Module<TrialRandomDungeonManager>.Self.rule = rule;
                GameObject go = new GameObject("Bucket");
                go.AddComponent<BoxCollider>();
                go.AddComponent<MeshRenderer>();
                BucketItemTarget bucket = go.AddComponent<BucketItemTarget>();
                go.AddComponent<BonusTimeItem>().bonusTime = 15f;
                bucket.SetData(Module<PlaceItemDataMgr>.Self.GetItemDataByName("Stone01", 1), 1f, 1f, "Interactive/Stone/Boom01");
                EngineLoop.Tick(0.02f);

                float left = rule.LeftTime;
                Hit(bucket, -50f, true);
                Assert.Equal(left, rule.LeftTime);
                Hit(bucket, -51f, true);
                Assert.Equal(left + 15f, rule.LeftTime);
                EngineLoop.Tick(0.02f);
                Assert.True(go == null);
            }
        }

        [Fact]
        public void ASpecialMonsterPointSpawnsItsMonsterAfterItsDelayAndNamesItselfForAnUnknownOne()
        {
            using (new StartedGame())
            {
                ScenarioModule.Self.LoadScenario(Scenes.Main);
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                int before = Module<TrialRandomDungeonManager>.Self.maxMonsterCount;
                GameObject room = new GameObject("Room");
                GameObject point = new GameObject("Special");
                point.transform.SetParent(room.transform);
                point.transform.position = new Vector3(4f, 0f, 5f);
                point.SetActive(false);
                RD_SpecialActor3SpawnPoint special = point.AddComponent<RD_SpecialActor3SpawnPoint>();
                special.monsterID = 1;
                GameObject spawned = null;
                special.SpawnedEvent += go => spawned = go;
                point.SetActive(true);
                EngineLoop.Tick(0.1f);
                Assert.Null(spawned);
                EngineLoop.Tick(0.2f);
                Actor monster = spawned.GetComponent<Actor>();
                Assert.True(monster.isMonster);
                Assert.Equal(2, monster.factionId);
                Assert.Equal(new Vector3(4f, 0f, 5f), monster.transform.position);
                Assert.Equal(before + 1, Module<TrialRandomDungeonManager>.Self.maxMonsterCount);

                List<string> errors = new List<string>();
                Application.LogCallback log = (text, stack, type) => errors.Add(text);
                Application.logMessageReceived += log;
                try
                {
                    GameObject bad = new GameObject("Bad");
                    bad.transform.SetParent(room.transform);
                    bad.AddComponent<RD_SpecialActor3SpawnPoint>().Spawn(999);
                    EngineLoop.Tick(0.3f);
                }
                finally
                {
                    Application.logMessageReceived -= log;
                }
                Assert.Contains(errors, e => e.EndsWith("path: Room/Bad"));
            }
        }

        [Fact]
        public void TheLaserShowsOneRayAtATimeWithAGapBetween()
        {
            GameObject go = new GameObject("Laser");
            RayChecking laser = go.AddComponent<RayChecking>();
            laser._target = new[] { new GameObject("A").transform, new GameObject("B").transform };
            try
            {
                EngineLoop.Tick(0.02f);
                Transform a = go.transform.Find("Ray_1");
                Transform b = go.transform.Find("Ray_2");
                Assert.True(a.gameObject.activeSelf);
                Assert.False(b.gameObject.activeSelf);
                Assert.NotNull(a.GetComponent<CccGl.Line>());

                for (int i = 0; i < 5; i++)
                {
                    EngineLoop.Tick(0.5f);
                }
                Assert.False(a.gameObject.activeSelf);
                Assert.False(b.gameObject.activeSelf);
                for (int i = 0; i < 5; i++)
                {
                    EngineLoop.Tick(0.5f);
                }
                Assert.False(a.gameObject.activeSelf);
                Assert.True(b.gameObject.activeSelf);
            }
            finally
            {
                Object.Destroy(go);
                EngineLoop.Tick(0f);
            }
        }

        [Fact]
        public void ThePickUpTipGoesOnceAPlantIsPicked()
        {
            using (new StartedGame())
            {
                GuideTipsManager tips = Module<GuideTipsManager>.Self;
                tips.ShowGuidTip(GuideTipsType.PickItem, 7, GuideTipsCategory.BasicOperation);
                EngineLoop.Tick(0.02f);
                Assert.Empty(tips.GetAllTips());

                GameObject herb = new GameObject("Herb");
                herb.AddComponent<PlantInteraction>().AddDrop(1500000, null);
                herb.GetComponent<PlayerTarget>().DoObjectAction();
                EngineLoop.Tick(0.02f);
                GuideTip done = Assert.Single(tips.GetAllTips());
                Assert.Equal(GuideTipsType.PickItem, done.TipType);
            }
        }

        [Fact]
        public void AScriptWaitingForAnAreaHearsTheActorsThatWalkIntoIt()
        {
            using (new StartedGame())
            {
                Dictionary<int, string> scripts = new Dictionary<int, string>
                {
                    { 1, @"<Script><Trigger name='area' repeat='true'>
                             <Event><AreaTrigger_Interact npcId='-1' id='7' enter='0'/></Event>
                             <Action><SetVar name='entered' scope='Global' set='+' value='1'/></Action>
                           </Trigger></Script>" },
                };
                PsScriptMgr mgr = PsScriptMgr.Create(new ScriptsHere(scripts));
                try
                {
                    mgr.Vars["entered"] = new Variable(0);
                    mgr.AddToLoadList(1);
                    mgr.Tick();
                    GameObject go = new GameObject("Area");
                    InteractArea area = go.AddComponent<InteractArea>();
                    area.id = 7;
                    Collider player = Module<Player>.Self.actor.GetComponent<Collider>();

                    area.OnTriggerEnter(player);
                    mgr.Tick();
                    area.OnTriggerExit(player);
                    mgr.Tick();
                    area.id = 8;
                    area.OnTriggerEnter(player);
                    mgr.Tick();
                    Assert.Equal(1, (int)mgr.Vars["entered"].Value);
                }
                finally
                {
                    mgr._EventProxyMgr.UnsubscribeAll();
                }
            }
        }
    }
}

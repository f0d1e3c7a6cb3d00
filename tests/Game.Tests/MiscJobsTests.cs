/*
 * Integration tests that drive the started game through a stepped engine loop, feed input through
 * InputManager, and check the results: audio sources and volumes, example menu focus, developer
 * test behaviours, duels, save and day rollover, and generated trial dungeon floors. Simulated
 * time moves only through EngineLoop.Tick, either directly or through Frames, so every wait is a
 * count of ticks. Errors collects logged errors around an action, and TestPrefab loads scene
 * prefabs from the test resources by redirecting Application.dataPath for the duration of the
 * load. Each test destroys the objects it creates and resets the input, options and environment
 * variables it changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Ccc;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.ArchiveNs;
using Cyrivan.ArtifactNs;
using Cyrivan.AudioNs;
using Cyrivan.BugReporterNs;
using Cyrivan.DungeonModuleNs;
using Cyrivan.GearSystem;
using Cyrivan.InputSolutionNs;
using Cyrivan.ItemBoxNs;
using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;
using Cyrivan.OptionNs;
using Cyrivan.OverrideDunGenPackage;
using Cyrivan.PKSystemNs;
using Cyrivan.ScenarioNs;
using Fenbemex;
using InControl;
using InterfaceMovement;
using RedmineStandIn;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Sound, the dev test behaviours, InControl's examples, duels and dungeon rooms.
    public class MiscJobsTests
    {
        /// <summary>
        /// Advances the loop in 0.1 s ticks until the accumulated time reaches the given seconds,
        /// so Frames(3f) is about thirty ticks and Frames(0f) is none.
        /// </summary>
        static void Frames(float seconds)
        {
            // The counter adds up 0.1f in float, which is not exact, so the tick count can differ
            // by one from seconds divided by 0.1.
            for (float t = 0f; t < seconds; t += 0.1f)
            {
                EngineLoop.Tick(0.1f);
            }
        }

        // The audio system's source: "Bgm", or the first of the 2D effects, 3D effects or voices.
        static AudioSource Source(string name)
        {
            Transform t = AudioPlayer.Self.transform.Find(name);
            // A node with children, such as a pooled group, yields its first child's source; a
            // node without children, such as "Bgm", yields its own.
            return (t.childCount > 0 ? t.GetChild(0) : t).GetComponent<AudioSource>();
        }

        // The first source of that group (Effect2D, Effect3D) that holds the clip (a screen the
        // game opens meanwhile may play the same one).
        static AudioSource Playing(string group, string clip)
        {
            // First throws if no source in the group holds the clip, so a missing effect fails the
            // test at this line.
            return AudioPlayer.Self.transform.Find(group).GetComponentsInChildren<AudioSource>().First(a => a.clip != null && a.clip.name == clip);
        }

        [Fact]
        public void MusicAndEffectsPlayThroughTheAudioModuleAtTheVolumesOfTheOptions()
        {
            using (new StartedGame())
            {
                // One tick runs the started game's modules once before any audio call is made.
                EngineLoop.Tick(0.1f);
                AudioModule audio = Module<AudioModule>.Self;
                audio.PlayBGM(AudioConfig.Bgm.Bgm012001);
                audio.PlayEffect2D(AudioConfig.EffectUI.OpenP);
                audio.PlayEffect3D(AudioConfig.EffectUI.SwitchP, new Vector3(1, 2, 3));
                Frames(3f);
                AudioSource bgm = Source("Bgm");
                // Bgm012001 is expected to resolve to the clip named "Start", and 0.5 is the
                // volume under the default options.
                Assert.Equal("Start", bgm.clip.name);
                Assert.True(bgm.isPlaying);
                Assert.Equal(0.5f, bgm.volume, 3);
                AudioSource effect2D = Playing("Effect2D", "Open");
                Assert.Equal(0.5f, effect2D.volume, 3);
                AudioSource effect3D = Playing("Effect3D", "Switch");
                // The 3D effect's source is placed at the position passed to PlayEffect3D.
                Assert.Equal(new Vector3(1, 2, 3), effect3D.transform.position);

                // The expected volumes fit the first argument scaling each of the others:
                // 0.5×0.8=0.4 for music, 0.5×0.6=0.3 for 2D effects, 0.5×0.4=0.2 for 3D effects
                // and 0.5×1=0.5 for voice.
                OptionsMgr.Instance.Sound_ApplySettings(0.5f, 0.8f, 0.6f, 0.4f, 1f);
                // The assertions below read the sources that are already playing, so
                // OnVolumeChange has to update live sources and not only new ones.
                OptionsMgr.Instance.OnVolumeChange();
                Assert.Equal(0.4f, bgm.volume, 3);
                Assert.Equal(0.3f, effect2D.volume, 3);
                Assert.Equal(0.2f, effect3D.volume, 3);
                Assert.Equal(0.5f, Source("Voice").volume, 3);
                // Restores the saved sound settings so that later tests start from the default
                // volumes.
                OptionsMgr.Instance.Sound_ReversSettings();
            }
        }

        [Fact]
        public void ABattleTrackGivesWayToTheLastOrdinaryTrackAndA3DEffectStopsOnlyAtItsPlace()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.1f);
                AudioModule audio = Module<AudioModule>.Self;
                AudioSource bgm = Source("Bgm");
                audio.PlayBGM(AudioConfig.Bgm.Bgm012001);
                // Three seconds between each switch let the music change settle before the clip
                // name is read.
                Frames(3f);
                audio.PlayPrecedenceBGM(AudioConfig.EffectBgm.Cdm130003);
                Frames(3f);
                // The precedence track plays on the same Bgm source and replaces the clip there.
                Assert.Equal("PK", bgm.clip.name);
                audio.StopPrecedenceBGM();
                Frames(3f);
                // Stopping the precedence track brings back the ordinary track that was playing
                // before it.
                Assert.Equal("Start", bgm.clip.name);

                audio.PlayEffect3D(AudioConfig.EffectUI.SwitchP, Vector3.one, true);
                EngineLoop.Tick(0.1f);
                AudioSource effect = Playing("Effect3D", "Switch");
                // A stop call at a position other than the one the effect was played at leaves it
                // playing.
                audio.StopEffect3D(AudioConfig.EffectUI.SwitchP, Vector3.zero);
                Assert.True(effect.isPlaying);
                audio.StopEffect3D(AudioConfig.EffectUI.SwitchP, Vector3.one);
                // Stopping at its own position stops the source and clears its clip.
                Assert.False(effect.isPlaying);
                Assert.Null(effect.clip);
            }
        }

        static T WithMaterial<T>(GameObject go) where T : Component
        {
            // The renderer gets a material before the component is added, so the component finds a
            // colour to read and set.
            go.AddComponent<MeshRenderer>().material = new Material((Shader)null);
            return go.AddComponent<T>();
        }

        [Fact]
        public void TheExampleMenuFocusFollowsTheStickToTheLinkedButtonAndTheCubeTurnsWithIt()
        {
            ButtonManager menu = new GameObject("Menu").AddComponent<ButtonManager>();
            InterfaceMovement.Button top = WithMaterial<InterfaceMovement.Button>(new GameObject("Top"));
            InterfaceMovement.Button bottom = WithMaterial<InterfaceMovement.Button>(new GameObject("Bottom"));
            GameObject marker = new GameObject("Focus");
            marker.AddComponent<ButtonFocus>();
            foreach (GameObject go in new[] { top.gameObject, bottom.gameObject, marker })
            {
                go.transform.SetParent(menu.transform);
            }
            // Only the bottom button is moved away from the origin, so the focus marker's movement
            // toward it is visible in y.
            bottom.transform.position = new Vector3(0, -2, 0);
            top.down = bottom;
            bottom.up = top;
            menu.focusedButton = top;
            GameObject cube = new GameObject("Cube");
            WithMaterial<BasicExample.BasicExample>(cube);
            try
            {
                Frames(1f);
                Assert.Equal(1f, top.GetComponent<Renderer>().material.color.a, 3);
                Assert.Equal(0.5f, bottom.GetComponent<Renderer>().material.color.a, 3);
                Assert.Equal(Color.white, cube.GetComponent<Renderer>().material.color);

                // A downward stick follows top.down to the bottom button.
                InputManager.SetLeftStick(new Vector2(0, -1));
                EngineLoop.Tick(0.1f);
                Assert.Same(bottom, menu.focusedButton);
                Assert.Equal(new Vector3(0, -1, 0), marker.transform.position);
                // After a single 0.1 s tick the example cube has already turned 50 degrees.
                Assert.Equal(50f, Quaternion.Angle(Quaternion.identity, cube.transform.rotation), 2);
                // The stick is still held down, but bottom.down is never set, so focus stays on
                // the bottom button.
                EngineLoop.Tick(0.1f);
                Assert.Same(bottom, menu.focusedButton);
                Frames(1f);
                // The focused button's alpha moves to 1 and the unfocused one's to 0.5 over the
                // following second.
                Assert.Equal(0.5f, top.GetComponent<Renderer>().material.color.a, 3);
                Assert.Equal(1f, bottom.GetComponent<Renderer>().material.color.a, 3);
            }
            finally
            {
                // The stick is static input, so it is reset here even if an assertion failed, to
                // keep it from leaking into other tests.
                InputManager.SetLeftStick(Vector2.zero);
                UnityEngine.Object.Destroy(menu.gameObject);
                UnityEngine.Object.Destroy(cube);
                // Destroy takes effect on the next loop step, so a zero-length tick carries it out
                // without advancing time.
                EngineLoop.Tick(0f);
            }
        }

        // The errors and exceptions logged while the action runs.
        static List<string> Errors(Action action)
        {
            List<string> errors = new List<string>();
            Application.LogCallback log = (text, stack, type) =>
            {
                // Only errors and exceptions are collected; warnings and ordinary logs are
                // ignored.
                if (type == LogType.Error || type == LogType.Exception)
                {
                    errors.Add(text);
                }
            };
            Application.logMessageReceived += log;
            try
            {
                action();
            }
            finally
            {
                // The handler is removed even when the action throws, so it cannot record logs
                // from later tests.
                Application.logMessageReceived -= log;
            }
            return errors;
        }

        // A test scene's prefab under tests/Game.Tests/Resources.
        internal static GameObject TestPrefab(string path)
        {
            string dataPath = Application.dataPath;
            // Resources.Load resolves paths under dataPath, so pointing dataPath at the test
            // folder loads from tests/Game.Tests/Resources; the finally block restores it.
            Application.dataPath = Path.Combine(dataPath, "tests", "Game.Tests");
            try
            {
                return Resources.Load<GameObject>(path);
            }
            finally
            {
                Application.dataPath = dataPath;
            }
        }

        // The test scene of the dev behaviours, put up in the started game.
        static GameObject Bench()
        {
            // The loaded prefab is instantiated, so the test changes and destroys a copy and not
            // the asset.
            return UnityEngine.Object.Instantiate(TestPrefab("Dev/TestBench"));
        }

        [Fact]
        public void TheDevBehavioursOfATestSceneRunInTheStartedGameAndShowWhatTheyTest()
        {
            using (new StartedGame())
            using (RedmineServer server = new RedmineServer())
            {
                string host = Environment.GetEnvironmentVariable("REDMINE_HOST");
                Environment.SetEnvironmentVariable("REDMINE_HOST", server.Host);
                Player player = Module<Player>.Self;
                GameObject bench = null;
                List<string> errors = Errors(() =>
                {
                    EngineLoop.Tick(0.1f);
                    EngineLoop.Tick(0.1f);
                    bench = Bench();
                    Frames(0.5f);
                });
                // Starting the bench and running its behaviours for half a second must log no
                // error.
                Assert.Empty(errors);
                // The bench's GUI shows the player's stamina with its label and each action's
                // binding and press state.
                Assert.Contains("体力:" + player.IntStamina, GUILayout.Texts);
                Assert.Contains("ActionAttack->Left Mouse Button:not pressing", GUILayout.Texts);
                SkinnedMeshRenderer built = bench.transform.Find("Appear").GetComponent<SkinnedMeshRenderer>();
                Assert.Equal(new[] { "Skin" }, built.materials.Select(m => m.name));

                // DropItem is non-public and is called by reflection; if it is renamed, GetMethod
                // returns null and Invoke throws.
                typeof(TestFollow).GetMethod("DropItem", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(bench.GetComponentInChildren<TestFollow>(), null);
                Frames(1f);
                // Single requires exactly one AutoFollow to have a target, namely the dropped
                // item.
                AutoFollow drop = UnityEngine.Object.FindObjectsOfType<AutoFollow>().Single(a => a.target != null);
                Assert.InRange(drop.transform.position.z, 15f, 25f);

                GUILayout.Click("kill");
                GUILayout.Click("Listen");
                GUILayout.Click("report to redmine");
                Frames(0.5f);
                Assert.False(player.actor.alive);
                Assert.True(PlayerActionModule.Self.IsListeningForBinding(ActionType.ActionAttack));
                // The report button must have posted exactly one issue to the server, with this
                // subject.
                Assert.Equal("api 测试", (string)Assert.Single(server.Issues).Element("subject"));
                Assert.Contains("True", GUILayout.Texts);
                GUILayout.Click("revive");
                EngineLoop.Tick(0.1f);
                Assert.True(player.actor.alive);

                // This capture expects errors: a scale prefab that does not exist and the bench
                // reacting to a scene change.
                errors = Errors(() =>
                {
                    bench.GetComponent<TestArtifact>().CreateTestScale("missing", Vector3.one);
                    ScenarioModule.Self.LoadScenario("PlayerHome");
                    Frames(0.5f);
                });
                Assert.Contains("Load failed:missing", errors);
                Assert.Contains("OnChangeScene TestBench(Clone) SceneName: Main", errors);
                UnityEngine.Object.Destroy(bench);
                UnityEngine.Object.Destroy(drop.gameObject);
                EngineLoop.Tick(0.1f);
                Environment.SetEnvironmentVariable("REDMINE_HOST", host);
            }
        }

        /// <summary>
        /// Actor id of the rival used for lookups, duel counts and favor.
        /// </summary>
        const int Emily = 4000001;

        static Actor EnterMain()
        {
            // Two ticks after loading give the scene time to come up before the actor is looked
            // up.
            ScenarioModule.Self.LoadScenario(Scenes.Main);
            EngineLoop.Tick(0.1f);
            EngineLoop.Tick(0.1f);
            return ActorMgr.Self.Get(Emily);
        }

        [Fact]
        public void ADuelPutsBothInTheArenaSeatsOnlookersCountsDownOnTheHudAndIsFoughtToAKoWithClicks()
        {
            using (new StartedGame())
            {
                Actor emily = EnterMain();
                PKSystem pk = Module<PKSystem>.Self;
                // Lists her for a survival duel with the value 30, which the survival test below
                // shows as a 30 second duel.
                Module<PlotModule>.Self.SurvivalPk.Add(Emily, 30);
                // Her duel row gives favor for a win and none for a loss.
                Module<PK_MultiConfCreator>.Self.PKMultiList.Find(m => m.multiID == 1).fail_Favor = 0;
                int started = 0;
                pk.OnPKStartCB += id => started = id;
                // F beside her, her greeting, then Spar on her talk menu.
                Actor player = Module<Player>.Self.actor;
                // Places the player 1.5 units behind his own forward from her, so she is in front
                // of him and within reach of the talk key.
                player.gamePos = emily.gamePos - player.Forward * 1.5f;
                Frames(1f);
                InputManager.SetKey(Key.F, true);
                // The F key is held for one 0.02 s tick, which is a single press.
                EngineLoop.Tick(0.02f);
                InputManager.SetKey(Key.F, false);
                Frames(0.1f);
                Transform hudRoot = Cyrivan.UISystemNs.UIStateComm.Instance.transform;
                hudRoot.Find("DialogChoice/Next").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                Frames(0.1f);
                // First throws if the talk menu has no "Spar" button, so the test fails here.
                hudRoot.Find("Communicate").GetComponentsInChildren<UnityEngine.UI.Button>().First(b => b.GetComponent<TextMeshProUGUI>().text == "Spar").onClick.Invoke();
                Frames(1f);
                // The duel's UI state has put up its HUD.
                GameObject hud = Cyrivan.UISystemNs.UIStateComm.Instance.UiRoot.GetComponentInChildren<Cyrivan.UISystemNs.PKSystemCtr>().gameObject;
                {
                    Assert.True(pk.Running);
                    Assert.Equal(1, pk.GetPKCount(Emily).TotalCount);
                    CombatAreaConf arena = pk.PKContext.CombatAreaConf;
                    Assert.Equal(arena.playerDummyPoint.position, Module<Player>.Self.actor.transform.position);
                    Assert.Equal(arena.rivalDummyPoints[0].position, emily.transform.position);
                    Assert.Equal(emily.actorName, hud.transform.Find("EnemyName").GetComponent<TextMeshProUGUI>().text);
                    // One second after the duel is set up the start callback has not fired yet; it
                    // fires after the countdown.
                    Assert.Equal(0, started);
                    Assert.True(pk.IsRivalContain(emily));
                    Transform seat = pk.FetchAduiencePoint();
                    // The arena has two audience seats: two fetches give different seats and a
                    // third gives null.
                    Assert.NotSame(seat, pk.FetchAduiencePoint());
                    Assert.Null(pk.FetchAduiencePoint());
                    pk.TakeBackAduiencePoint(seat);
                    // A seat that is handed back is the next one fetched.
                    Assert.Same(seat, pk.FetchAduiencePoint());
                    Assert.True(pk.IsInAudienceRange(seat));

                    // Seven seconds cover the countdown, after which the start callback reports
                    // her id and the duel has no outcome yet.
                    Frames(7f);
                    Assert.Equal(Emily, started);
                    Assert.Equal(PKFinishTypeEnum.None, pk.FinishType);
                    int favor = Module<Cyrivan.FavorSystemNs.FavorManager>.Self.GetFavorObject(Emily).FavorValue;
                    // The player walks up to her and strikes until she is down.
                    InputManager.SetKey(Key.W, true);
                    // Walks for at most 30 ticks (3 s) or until the player is within 1.5 units of
                    // her.
                    for (int i = 0; i < 30 && Vector3.Distance(Module<Player>.Self.actor.transform.position, emily.transform.position) > 1.5f; i++)
                    {
                        EngineLoop.Tick(0.1f);
                    }
                    InputManager.SetKey(Key.W, false);
                    // At most 30 strikes, each a 0.2 s press and a 0.6 s pause, until the duel has
                    // an outcome.
                    for (int i = 0; i < 30 && pk.FinishType == PKFinishTypeEnum.None; i++)
                    {
                        InputManager.SetMouse(Mouse.LeftButton, true);
                        Frames(0.2f);
                        InputManager.SetMouse(Mouse.LeftButton, false);
                        Frames(0.6f);
                    }
                    Assert.Equal(PKFinishTypeEnum.Victory, pk.FinishType);
                    Frames(1f);
                    // A win raises her favor by exactly 5.
                    Assert.Equal(favor + 5, Module<Cyrivan.FavorSystemNs.FavorManager>.Self.GetFavorObject(Emily).FavorValue);
                }
            }
        }

        [Fact]
        public void ASurvivalDuelEndsAtItsListedTimeAndThePlayerSurvivesIt()
        {
            using (new StartedGame())
            {
                Actor emily = EnterMain();
                PKSystem pk = Module<PKSystem>.Self;
                Module<PlotModule>.Self.SurvivalPk.Add(Emily, 30);
                float started = 0f;
                // Records the time the duel actually starts, after the countdown, so the duration
                // below excludes it.
                pk.OnPKStartCB += id => started = Time.time;
                List<int> survived = new List<int>();
                Module<PlotModule>.Self.SurvivalPk.SurvivalPkWin += survived.Add;
                pk.StartGame(emily);
                // The 1000 tick limit (100 s) keeps the loop from running forever if the duel
                // never ends.
                for (int i = 0; i < 1000 && pk.FinishType == PKFinishTypeEnum.None; i++)
                {
                    EngineLoop.Tick(0.1f);
                }
                // The duel ends 30 s after it starts, within one 0.1 s tick.
                Assert.InRange(Time.time - started, 30f, 30.1f);
                // The survival win is reported during the following six seconds, once, with her
                // id, and she is then removed from the survival list.
                Frames(6f);
                Assert.Equal(new List<int> { Emily }, survived);
                Assert.False(Module<PlotModule>.Self.SurvivalPk.IsSurvival(Emily));
            }
        }

        [Fact]
        public void DuelsWithARivalStopAtThreeADayAreKeptInTheSaveWithTheSurvivalDuelsAndTheDayCountClearsOnWaking()
        {
            using (new StartedGame())
            {
                Actor emily = EnterMain();
                PKSystem pk = Module<PKSystem>.Self;
                SurvivalPk survival = Module<PlotModule>.Self.SurvivalPk;
                SurvivalPk_Test survivalTest = new GameObject("SurvivalPk_Test").AddComponent<SurvivalPk_Test>();
                // After one tick the test behaviour has listed actors 4000014 and 4000015 for
                // survival duels; its Remove takes out only 4000014.
                EngineLoop.Tick(0.1f);
                Assert.True(survival.IsSurvival(4000014));
                survivalTest.Remove();
                Assert.False(survival.IsSurvival(4000014));
                Assert.True(survival.IsSurvival(4000015));

                pk.Accumulate(0);
                // Accumulating for id 0 creates no count record.
                Assert.Null(pk.GetPKCount(0));
                for (int i = 0; i < PKSystem.PK_Count_Current_Day; i++)
                {
                    Assert.True(pk.DetectPKCondition(emily));
                    pk.Accumulate(Emily);
                }
                Assert.False(pk.DetectPKCondition(emily));

                Singleton<Archive>.Instance.SaveCurPlayer();
                // The day count and the survival entry are changed after saving, so the load must
                // bring back both.
                pk.ResetCountOfCurDay();
                survival.Remove(4000015);
                Assert.True(Singleton<Archive>.Instance.LoadCurPlayer());
                Assert.False(pk.DetectPKCondition(emily));
                Assert.True(survival.IsSurvival(4000015));

                GameDateTime now = TimeManager.Self.DateTime;
                // Jumps to 02:59:30 on the next day so that the thirty seconds that follow cross
                // 03:00.
                TimeManager.Self.SetDateTime(new GameDateTime(now.Year, now.Month, now.Day + 1, 2, 59, 30), false, TimeManager.JumpingType.Test);
                Frames(30f);
                // Waking clears the day's count but keeps the total, so she can be challenged
                // again.
                Assert.Equal(0, pk.GetPKCount(Emily).CurrentDayCount);
                Assert.Equal(3, pk.GetPKCount(Emily).TotalCount);
                Assert.True(pk.DetectPKCondition(emily));
                UnityEngine.Object.Destroy(survivalTest.gameObject);
            }
        }

        // The test scene of trial rooms, with the first floor of a two-floor run begun: begin room,
        // two middle rooms, end room.
        static GameObject BeginTrialFloor()
        {
            // The prefab is only loaded and not instantiated; its child rooms serve as templates
            // for the floor.
            GameObject scene = TestPrefab("Dev/TrialFloor");
            TrialRandomDungeonRuleData.LoadDataBase();
            TrialRandomDungeonManager mgr = Module<TrialRandomDungeonManager>.Self;
            mgr.CreateDungeon(1);
            mgr.floorCount = 2;
            // With these settings the main path has four rooms, at depths 0 to 3.
            mgr.curMaxLength = 3;
            Frames(0.5f);
            return scene;
        }

        [Fact]
        public void ATrialFloorChainsItsRoomsDoorToDoorLocksADoorWithItsKeyInAnEarlierRoomAndFillsItsChests()
        {
            using (new StartedGame())
            {
                GameObject scene = BeginTrialFloor();

                // The TrialDungeon scene's controller, with the locker and the chest configurer beside it.
                GameObject floor = new GameObject("TrialDungeon");
                DunGenLocker_Callbacker locker = floor.AddComponent<DunGenLocker_Callbacker>();
                locker.confArr = new[] { new DunGenLocker_Callbacker.Conf { id = 1, doorPrefab = scene.transform.Find("LockedDoor").gameObject, keyPrefab = scene.transform.Find("DoorKey").gameObject } };
                // The locker is configured with one lock, id 1, and no ignored flags.
                locker.ignoreFlagArr = new string[0];
                floor.AddComponent<RD_FixedTreasureSpawnPointConfigurer>();
                TrialRandomDungeonController controller = floor.AddComponent<TrialRandomDungeonController>();
                controller.beginRoom = scene.transform.Find("Start").GetComponent<OverrideDunGen_Room>();
                controller.endRoom = scene.transform.Find("Exit").GetComponent<OverrideDunGen_Room>();
                // The controller builds the floor during this half second, and doing so must log
                // no error.
                List<string> errors = Errors(() => Frames(0.5f));
                Assert.Empty(errors);

                List<OverrideDunGen_Room> rooms = controller.DunGen.MainPathRoomList;
                Assert.Equal(new[] { 0, 1, 2, 3 }, rooms.Select(r => r.depth));
                Assert.Equal("Exit", rooms[3].name);
                Assert.NotEqual(rooms[1].name, rooms[2].name);
                for (int i = 1; i < rooms.Count; i++)
                {
                    Assert.Same(rooms[i - 1], rooms[i].parent);
                    // Each room is parented to the room before it and lies 10 units from it.
                    Assert.Equal(10f, Vector3.Distance(rooms[i - 1].transform.position, rooms[i].transform.position), 3);
                }
                // Every connected pair of doors sits at the same point, so the rooms meet doorway
                // to doorway.
                Assert.All(controller.DunGen.MainPathConnectedDoorList, d => Assert.Equal(0f, Vector3.Distance(d.transform.position, d.connectedAnotherDoor.transform.position), 3));

                DunGenLocker_Callbacker.PlacedInfo placed = Assert.Single(locker.PlacedInfoList);
                Assert.Same(placed.Key, rooms[1].GetComponentInChildren<DunGenLocker_KeyDummyPoint>().createdGO);
                // The single lock puts its key in the first middle room and its door at the second
                // middle room's door point.
                Assert.Same(placed.Locked, rooms[2].GetComponentInChildren<DunGenLocker_DoorDummyPoint>().createdGO);
                Assert.Equal(rooms[2].GetComponentInChildren<DunGenLocker_DoorDummyPoint>().transform.position, placed.Locked.transform.position);
                bool opened = false;
                placed.Locked.GetComponent<Executor>().OnExecute += () => opened = true;
                UnityEngine.Object.Destroy(placed.Key);
                EngineLoop.Tick(0.1f);
                // Destroying the key, as picking it up would, fires the locked door's executor.
                Assert.True(opened);

                ItemBox[] chests = UnityEngine.Object.FindObjectsOfType<ItemBox>().Where(c => c.path == "TrialRandomDungeon/Chest").ToArray();
                Assert.Equal(2, chests.Length);
                foreach (OverrideDunGen_Room hall in new[] { rooms[1], rooms[2] })
                {
                    // Each middle room has exactly one trial chest at its Chest point, with drop
                    // table 1.
                    ItemBox chest = Assert.Single(chests, c => Vector3.Distance(c.transform.position, hall.transform.Find("Chest").position) < 0.001f);
                    Assert.Equal(1, chest.dropId);
                }
                UnityEngine.Object.Destroy(floor);
                EngineLoop.Tick(0.1f);
            }
        }

        // The floor's last room holds a gate point that takes any lock; its key goes to the room before it.
        [Fact]
        public void AGatePointThatTakesAnyLockIsLockedWithItsKeyInAnEarlierRoom()
        {
            using (new StartedGame())
            {
                GameObject scene = BeginTrialFloor();

                // A copy of the exit is used so the gate point is not added to the prefab's own
                // room.
                OverrideDunGen_Room exit = UnityEngine.Object.Instantiate(scene.transform.Find("Exit").GetComponent<OverrideDunGen_Room>());
                GameObject gate = new GameObject("Gate");
                gate.transform.SetParent(exit.transform, false);
                // An empty id list lets this door point take a lock of any id.
                gate.AddComponent<DunGenLocker_DoorDummyPoint>().idArr = new int[0];
                GameObject floor = new GameObject("TrialDungeon");
                DunGenLocker_Callbacker locker = floor.AddComponent<DunGenLocker_Callbacker>();
                locker.confArr = new[] { new DunGenLocker_Callbacker.Conf { id = 1, doorPrefab = scene.transform.Find("LockedDoor").gameObject, keyPrefab = scene.transform.Find("DoorKey").gameObject } };
                locker.ignoreFlagArr = new string[0];
                TrialRandomDungeonController controller = floor.AddComponent<TrialRandomDungeonController>();
                controller.beginRoom = scene.transform.Find("Start").GetComponent<OverrideDunGen_Room>();
                controller.endRoom = exit;
                Frames(0.5f);

                List<OverrideDunGen_Room> rooms = controller.DunGen.MainPathRoomList;
                Assert.Equal(2, locker.PlacedInfoList.Count);
                // The second placement is the gate: its door is in the last room and its key in
                // the room before it.
                DunGenLocker_Callbacker.PlacedInfo placed = locker.PlacedInfoList[1];
                Assert.Same(placed.Locked, rooms[3].GetComponentInChildren<DunGenLocker_DoorDummyPoint>().createdGO);
                Assert.Same(placed.Key, rooms[2].GetComponentInChildren<DunGenLocker_KeyDummyPoint>().createdGO);
                UnityEngine.Object.Destroy(floor);
                UnityEngine.Object.Destroy(exit.gameObject);
                EngineLoop.Tick(0.1f);
            }
        }

        [Fact]
        public void RoomsAreNeverChainedToTheirOwnKindNorThroughDoorwaysOfAnotherSizeAndANewLayoutReplacesTheOld()
        {
            using (new StartedGame())
            {
                Transform scene = TestPrefab("Dev/TrialFloor").transform;
                // Loaded through the game's own Resources path and not through TestPrefab.
                Transform halls = Resources.Load<GameObject>("TrialRandomDungeon/RoomGroup").transform;
                OverrideDunGen_Room hallA = halls.Find("HallA").GetComponent<OverrideDunGen_Room>();
                OverrideDunGen_Room hallB = halls.Find("HallB").GetComponent<OverrideDunGen_Room>();
                GameObject root = new GameObject("Dungeon");
                OverrideDunGen dunGen = new OverrideDunGen(root.transform);
                OverrideDunGen.GenerateInfo info = new OverrideDunGen.GenerateInfo
                {
                    BeginRoom = scene.Find("Start").GetComponent<OverrideDunGen_Room>(),
                    EndRoom = scene.Find("Exit").GetComponent<OverrideDunGen_Room>(),
                    MiddleRooms = new[] { hallA },
                    BranchMiddleRooms = new OverrideDunGen_Room[0],
                    DungeonLength = 4,
                    Seed = 1,
                };
                // With only HallA available, the two middle places cannot be filled without
                // chaining a room to its own kind, so generation fails.
                Assert.False(dunGen.Generate(info));

                info.MiddleRooms = new[] { hallA, hallB };
                // With two hall kinds, the path alternates them and all four rooms end up under
                // the root.
                Assert.True(dunGen.Generate(info));
                Assert.Equal(4, root.transform.childCount);
                Assert.Equal(4, dunGen.CreatedRoomList.Count);
                // A dungeon away from the origin starts at its root, its doorways still meeting.
                root.transform.position = new Vector3(50f, 0f, 0f);
                Assert.True(dunGen.Generate(info));
                // The begin room is placed at the root's position, and the doorways still meet.
                Assert.Equal(root.transform.position, dunGen.MainPathRoomList[0].transform.position);
                Assert.All(dunGen.MainPathConnectedDoorList, d => Assert.Equal(0f, Vector3.Distance(d.transform.position, d.connectedAnotherDoor.transform.position), 3));

                OverrideDunGen_Room wideExit = UnityEngine.Object.Instantiate(info.EndRoom);
                // A 3 by 3 doorway matches no hall doorway, so the end room cannot be attached.
                wideExit.GetComponentInChildren<OverrideDunGen_Door>().doorSize = new Vector2(3, 3);
                info.EndRoom = wideExit;
                Assert.False(dunGen.Generate(info));
                // The count drops from four to three: the earlier layout does not all remain under
                // the root, and the failed attempt leaves three rooms.
                Assert.Equal(3, root.transform.childCount);
                UnityEngine.Object.Destroy(wideExit.gameObject);
                UnityEngine.Object.Destroy(root);
                EngineLoop.Tick(0f);
            }
        }
    }
}

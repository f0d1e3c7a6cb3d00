/*
 * End-to-end tests that start a game, drive it with simulated frames, key presses and player
 * moves, and then assert on the game's singleton modules, its UI and the scene. The shared helpers
 * work in layers. TestPrefab loads test prefabs from the tests folder, Frames advances the loop a
 * fixed step per frame, SceneObjects spawns a scene's objects whenever that scenario loads, and
 * ErrorLog collects logged errors for the length of a using block. Interact and WalkInto place the
 * player and then tick, so that the game's input or trigger handling runs on the new position.
 * Each test runs inside a StartedGame scope and destroys the objects it made itself before
 * leaving.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Commonder;
using Cyrivan;
using Cyrivan.ArtifactNs;
using Cyrivan.DungeonModuleNs;
using Cyrivan.ItemDropNs;
using Cyrivan.ModuleNs;
using Cyrivan.PortalNs;
using Cyrivan.ScenarioNs;
using Cyrivan.UISystemNs;
using Cyrivan.WeatherNs;
using InControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The trial dungeon run, the sky's snow and the voxel artifacts, from the start as the player
    // meets them.
    public class DungeonWeatherTests
    {
        /// <summary>
        /// Loads a prefab through Resources while Application.dataPath points at tests/Game.Tests.
        /// The finally block puts the old dataPath back even if the load throws, so later code sees
        /// the real path again.
        /// </summary>
        internal static GameObject TestPrefab(string path)
        {
            string dataPath = Application.dataPath;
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

        /// <summary>
        /// Every frame is a fixed 0.1 tick, so Frames(3) advances game time by 0.3. A count of zero
        /// or less ticks nothing.
        /// </summary>
        internal static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                EngineLoop.Tick(0.1f);
            }
        }

        // A scene's objects come with each load of it and go with the next load.
        internal static void SceneObjects(string scenario, string prefab)
        {
            // Shared by every run of the handler below, so each load can destroy what the previous
            // load made. It starts null, before any load has happened.
            GameObject objects = null;
            ScenarioModule.Self.BeginLoadEventor += arg =>
            {
                Object.Destroy(objects);
                // Only a load whose target is the given scenario instantiates the prefab. Any
                // other load leaves objects null, so leaving the scenario takes its objects away.
                objects = arg.toScenarioName == scenario ? Object.Instantiate(TestPrefab(prefab)) : null;
            };
        }

        // The errors logged while it is held.
        internal sealed class ErrorLog : IDisposable
        {
            /// <summary>
            /// Holds message texts only. Stack traces and any log type other than Error or
            /// Exception are dropped.
            /// </summary>
            public readonly List<string> errors = new List<string>();

            /// <summary>
            /// Collection starts here, so errors logged before construction are not seen. Dispose
            /// unsubscribes, which ends collection when a using block closes.
            /// </summary>
            public ErrorLog()
            {
                Application.logMessageReceived += Log;
            }

            void Log(string text, string stack, LogType type)
            {
                if (type == LogType.Error || type == LogType.Exception)
                    errors.Add(text);
            }

            public void Dispose()
            {
                Application.logMessageReceived -= Log;
            }
        }

        // The player steps up to a target and presses the interact key.
        internal static void Interact(Transform target)
        {
            // Puts the player 1.5 units behind the target along the actor's facing, so the target
            // lies just ahead. One frame runs before the key goes down, one with F held, and three
            // more after release let the interaction play out.
            Player.Self.GamePos = target.position - Player.Self.actor.Forward * 1.5f;
            Frames(1);
            InputManager.SetKey(Key.F, true);
            Frames(1);
            InputManager.SetKey(Key.F, false);
            Frames(3);
        }

        // The player walks into a trigger, which the engine's physics step tells.
        internal static void WalkInto(Transform trigger)
        {
            // Puts the player exactly on the trigger's position. The three frames give the physics
            // step time to report the overlap.
            Player.Self.GamePos = trigger.position;
            Frames(3);
        }

        [Fact]
        public void ThePlayerChoosesADifficultyClearsTheTrialFloorsToTheBossRoomLeavesForTheTownAndTravelsOn()
        {
            using (new StartedGame())
            using (ErrorLog log = new ErrorLog())
            {
                // Two frames let the started game run its first updates before any module is read.
                Frames(2);
                TrialRandomDungeonManager trial = Module<TrialRandomDungeonManager>.Self;
                // Registered before entering, so the trial level's objects appear as soon as
                // TrialDungeon loads.
                SceneObjects("TrialDungeon", "Dev/TrialDungeon");
                GameObject entrance = Object.Instantiate(TestPrefab("Dev/TrialEntrance"));

                Interact(entrance.transform);
                // At the start only difficulty 1 is open, so the second button must not be
                // interactable.
                Button[] levels = UIStateComm.Instance.UiRoot.GetComponentInChildren<LevelSelectorUI>().GetComponentsInChildren<Button>();
                Assert.False(levels[1].interactable);
                levels[0].onClick.Invoke();
                Frames(4);
                Assert.Equal("TrialDungeon", ScenarioModule.Self.CurrentScenarioName);
                Assert.Equal(1, trial.CurDifficulty);
                // On each ordinary floor every monster is killed through the console command and
                // the floor exit is used. The floor must rise by exactly one per pass, which also
                // keeps the loop from running forever.
                while (!trial.IsBossFloor())
                {
                    int floor = trial.CurFloor;
                    Assert.True(Cmd.Self.Execute("KillAllCurFloorMonster"));
                    Frames(2);
                    Interact(trial.controller.GetComponentInChildren<NextFloorPlayerTargetInteract>().transform);
                    Assert.Equal(floor + 1, trial.CurFloor);
                }
                // The boss room: the boss, herbs to pick, and once the boss is down the next difficulty.
                Assert.Single(trial.monsterList);
                // A pickable herb is an ItemDrop that has a child named Model.
                Assert.Contains(Object.FindObjectsOfType<ItemDrop>(), d => d.transform.Find("Model") != null);
                Assert.True(Cmd.Self.Execute("KillAllCurFloorMonster"));
                Frames(2);
                // Defeating the boss raises MaxLevel to 2, which unlocks the second difficulty.
                Assert.Equal(2, trial.MaxLevel);

                // The way on from the last floor is the level select, which must be answered.
                Interact(trial.controller.GetComponentInChildren<NextFloorPlayerTargetInteract>().transform);
                // Escape must not close the level select; the UI is still in the LevelSelect state
                // afterwards.
                InputManager.SetKey(Key.Escape, true);
                Frames(1);
                InputManager.SetKey(Key.Escape, false);
                Frames(2);
                Assert.Equal(UIStateMgr.StateType.LevelSelect, UIStateMgr.Instance.currentState.type);
                levels = UIStateComm.Instance.UiRoot.GetComponentInChildren<LevelSelectorUI>().GetComponentsInChildren<Button>();
                // The second button, now open, restarts the run at difficulty 2 from floor 1.
                levels[1].onClick.Invoke();
                Frames(4);
                Assert.Equal(2, trial.CurDifficulty);
                Assert.Equal(1, trial.CurFloor);

                // The exit door in the start room sends the player back to Main and clears the
                // trial's rule.
                WalkInto(trial.controller.DunGen.StartRoom.GetComponentInChildren<TRD_OnTriggerExitDoor>().transform);
                Assert.Equal(Scenes.Main, ScenarioModule.Self.CurrentScenarioName);
                Assert.Null(trial.rule);
                Assert.True(Cmd.Self.Execute("GoHome"));
                Frames(3);
                Assert.Equal(Scenes.Playerhome, ScenarioModule.Self.CurrentScenarioName);
                // Checked only after the whole run, so an error logged at any step fails the test.
                Assert.Empty(log.errors);
                Object.Destroy(entrance);
            }
        }

        [Fact]
        public void OnASnowDayTheSkyShowsSnowAndAfterItNone()
        {
            using (new StartedGame())
            {
                Frames(2);
                // The sky object that holds the weather visuals; the snow components are searched
                // under it.
                Transform sky = WeatherModule.Self.TorroLinObj.transform;
                // The first of April snows (Weather_Config).
                Assert.True(Cmd.Self.Execute("SetDate 1 4 1"));
                Frames(2);
                // Two frames after the date change are enough for the weather to switch to
                // SnowDay.
                Assert.Equal(WeatherState.SnowDay, WeatherModule.Self.CurWeatherState);
                // Single() fails the test if the sky holds no Snow component or more than one.
                TorroLin.Snow snow = sky.GetComponentsInChildren<TorroLin.Snow>().Single();
                Assert.True(snow.snowDropsNear.gameObject.activeInHierarchy);
                Assert.True(snow.snowDropsFar.gameObject.activeInHierarchy);
                // The near snow layer runs at material intensity 0.5 and an emission rate of 75 on
                // a snow day.
                Assert.Equal(0.5f, snow.snowDropsNear.GetComponent<ParticleSystemRenderer>().sharedMaterial.GetFloat("_Intensity"));
                Assert.Equal(75f, snow.snowDropsNear.emission.rateOverTime.constant);

                // Spring (the next year's first month) has no snow in its rolls.
                Assert.True(Cmd.Self.Execute("SetDate 2 1 1"));
                Frames(2);
                Assert.NotEqual(WeatherState.SnowDay, WeatherModule.Self.CurWeatherState);
                // Checks activeSelf rather than activeInHierarchy, so the Snow object itself must
                // be switched off, not just one of its parents.
                Assert.False(snow.gameObject.activeSelf);
            }
        }

        [Fact]
        public void ThroughItsPortalThePlayerEntersTheVoxelDungeonWhoseMapShowsAndWhoseStoneIsStamped()
        {
            using (new StartedGame())
            using (ErrorLog log = new ErrorLog())
            {
                Frames(2);
                SceneObjects(Scenes.Voxeldungeon, "Dev/VoxelDungeon");
                // The portal is built in code from a trigger collider, a Portal aimed at the voxel
                // dungeon, and PortalAutoEnter. With the last one, walking in is enough and no key
                // press is needed.
                GameObject portal = new GameObject("ToVoxelDungeon");
                portal.AddComponent<BoxCollider>().isTrigger = true;
                portal.AddComponent<Portal>().sceneName = Scenes.Voxeldungeon;
                portal.AddComponent<PortalAutoEnter>();
                // One frame lets the new components start before the player walks in.
                Frames(1);

                WalkInto(portal.transform);
                Assert.Equal(Scenes.Voxeldungeon, ScenarioModule.Self.CurrentScenarioName);
                // Single() requires exactly one minimap viewer. Its Map/Manual layer must be shown
                // and hold one drawn child.
                Transform drawn = Object.FindObjectsOfType<MiniMapViewer>().Single().transform.Find("Map/Manual");
                Assert.True(drawn.gameObject.activeSelf);
                Assert.Equal(1, drawn.childCount);
                // v_stone01 (3 by 2 by 3) centred on the stone's point, its base there.
                Assert.Equal(255, VoxelTerrainUtils.ReadVoxel(4, 10, 0).Volume);
                // At x 4, z 0 the stone fills y 10 with volume 255 and has type 1 at y 11, while y
                // 12 is empty: a height of two voxels starting at the base.
                Assert.Equal(1, VoxelTerrainUtils.ReadVoxel(4, 11, 0).Type);
                Assert.Equal(0, VoxelTerrainUtils.ReadVoxel(4, 12, 0).Volume);
                Assert.Empty(log.errors);
                // Each of these artifacts must load by name; a null result fails the test.
                foreach (string art in new[] { "111", "222", "v_stone02", "v_stone03", "v_stone04" })
                {
                    Assert.NotNull(ArtifactUtil.Load(art));
                }
                Object.Destroy(portal);
            }
        }
    }
}

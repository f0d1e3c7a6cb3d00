using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Cyrivan;
using Cyrivan.ModuleNs;
using Fenbemex;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The game started as the host starts it: the start object of the first scene, then frames.
    public class StartedGame : IDisposable
    {
        public readonly GameObject start;

        // playerPrefs: the PlayerPrefs file a former run left, for a restart.
        public StartedGame(string playerPrefs = null)
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Game.csproj")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            Application.dataPath = dir;
            Application.streamingAssetsPath = Path.Combine(dir, "StreamingAssets");
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            if (playerPrefs != null)
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"), playerPrefs);
            }
            // The engine's quality level and the LOD biases that options set are statics: they
            // start as a fresh run of the program has them.
            QualitySettings.SetQualityLevel(3);
            Cyrivan.CccLodNs.CccLod.DistanceBias = 1f;
            Cyrivan.CccLodNs.CccLod.LevelBias = 0;
            start = new GameObject("Start");
            start.AddComponent<Start>();
        }

        public void Dispose()
        {
            // The scene's objects go first (the start's, the jobs' and the test's: the audio system
            // kept through scene loads, the scene items under the game's TransRoot, what a test
            // built), while the modules they read still stand; a scenario load still running goes
            // with its runner.
            foreach (Transform t in Object.FindObjectsOfType<Transform>())
            {
                if (t.parent == null)
                {
                    Object.Destroy(t.gameObject);
                }
            }
            EngineLoop.Tick(0f);
            ModuleMgr.Instance.Terminate();
            ModuleMgr.Instance.Release();
            SingletonRunner.Terminate();
            EngineLoop.Tick(0f);
            // A screen or flag left on pauses time, input and the game in statics, the device
            // detector sits in the last run's update list, the task runner holds its tasks, the HUD
            // and the player hear every actor's hits through a static event, and the options are
            // read at a run's start; the next run starts afresh.
            Time.timeScale = 1f;
            InControl.InputManager.Enabled = true;
            Cyrivan.ActorNs.Actor.ClearStaticEventor();
            foreach (Type type in new[] { typeof(Cyrivan.GameFlagNs.GameFlag), typeof(Cyrivan.UISystemNs.GameRunner), typeof(Cyrivan.InputSolutionNs.InputDeviceDetector), typeof(Cyrivan.OptionNs.OptionsMgr), typeof(TaskRunner) })
            {
                typeof(Singleton<>).MakeGenericType(type).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            }
            if (Directory.Exists(Application.persistentDataPath))
            {
                Directory.Delete(Application.persistentDataPath, true);
            }
        }

        // The player sleeps (forced at three) and wakes the next morning.
        public static void SleepTillMorning()
        {
            GameDateTime now = Cyrivan.TimeManager.Self.DateTime;
            Cyrivan.TimeManager.Self.SetDateTime(new GameDateTime(now.Year, now.Month, now.Day + 1, 2, 59, 30), false, Cyrivan.TimeManager.JumpingType.Test);
            for (int i = 0; i < 30; i++)
            {
                EngineLoop.Tick(1f);
            }
        }

        public static List<IModule> Registered()
        {
            FieldInfo field = typeof(ModuleMgr).GetField("modules", BindingFlags.NonPublic | BindingFlags.Instance);
            return (List<IModule>)field.GetValue(ModuleMgr.Instance);
        }
    }

    public class StartTests
    {
        [ModuleRequire(typeof(Middle))]
        class Top : Module<Top>
        {
            protected override void OnLoad() { loads.Add(GetType()); }
        }

        [ModuleRequire(typeof(Bottom))]
        class Middle : Module<Middle>
        {
            protected override void OnLoad() { loads.Add(GetType()); }
        }

        class Bottom : Module<Bottom>
        {
            protected override void OnLoad() { loads.Add(GetType()); }
        }

        static List<Type> loads = new List<Type>();

        [Fact]
        public void StartRegistersEveryModuleOfTheBuildAfterWhatItRequiresAndInitsTheClock()
        {
            using (new StartedGame())
            {
                List<IModule> modules = StartedGame.Registered();
                List<Type> types = modules.ConvertAll(m => m.GetType());
                foreach (Type t in typeof(IModule).Assembly.GetTypes())
                {
                    if (t.IsClass && !t.IsAbstract && typeof(IModule).IsAssignableFrom(t))
                    {
                        Assert.Contains(t, types);
                    }
                }
                for (int i = 0; i < types.Count; i++)
                {
                    foreach (Type required in RequireTree.GetRequires(types[i]) ?? new Type[0])
                    {
                        Assert.InRange(types.IndexOf(required), 0, i - 1);
                    }
                }
                Assert.Equal(new GameDateTime(1, 1, 1, 7, 0, 0), TimeManager.Self.DateTime);
            }
        }

        [Fact]
        public void RegisterRefusesAMissingRequireAndLoadsDeepestFirst()
        {
            Assert.False(new ModuleMgr().Register(new IModule[] { new Top(), new Middle() }));

            ModuleMgr mgr = new ModuleMgr();
            Assert.True(mgr.Register(new IModule[] { new Top(), new Middle(), new Bottom() }));
            loads.Clear();
            mgr.Load();
            Assert.Equal(new[] { typeof(Bottom), typeof(Middle), typeof(Top) }, loads);
        }

        [Fact]
        public void ClockFlowsWithFramesUnlessStoppedAndForcesSleepAtThree()
        {
            using (new StartedGame())
            {
                TimeManager clock = TimeManager.Self;
                int hours = 0;
                int sleeps = 0;
                clock.HourChangedEvent += () => hours++;
                clock.PlayerForceSleepEvent += () => sleeps++;

                // One real second is one game minute.
                for (int i = 0; i < 90; i++)
                {
                    EngineLoop.Tick(1f);
                }
                Assert.Equal(new GameDateTime(1, 1, 1, 8, 30, 0), clock.DateTime);
                Assert.Equal(1, hours);

                BoolTrue pause = new BoolTrue();
                clock.AddTimeStop(pause);
                EngineLoop.Tick(1f);
                Assert.Equal(new GameDateTime(1, 1, 1, 8, 30, 0), clock.DateTime);
                clock.RemoveTimeStop(pause);

                clock.SetDateTime(new GameDateTime(1, 1, 2, 2, 59, 30), false, TimeManager.JumpingType.Test);
                Assert.Equal(0, sleeps);
                EngineLoop.Tick(1f);
                Assert.Equal(1, sleeps);
                Assert.Equal(2, hours);

                // The player sleeps it off at home and wakes in the morning.
                for (int i = 0; i < 10; i++)
                {
                    EngineLoop.Tick(1f);
                }
                Assert.False(Cyrivan.GameFlagNs.GameFlag.Instance.HasFlag(Cyrivan.GameFlagNs.Flag.CutScene));
                Assert.Equal(Scenes.Playerhome, Cyrivan.ScenarioNs.ScenarioModule.Self.CurrentScenarioName);
            }
        }
    }
}

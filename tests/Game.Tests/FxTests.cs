/*
 * Drives effects, UI feedback, option settings and small utilities of the game through
 * EngineLoop.Tick, which advances frames by a given delta, and checks the state they reach. Most
 * tests follow one pattern: build GameObjects, set private fields through SetField or other
 * reflection, tick, assert, then destroy what they made and tick once more. Option tests run
 * inside WithSaves, which points persistent storage at a throwaway folder and puts the path and
 * quality level back afterwards. Tests that need the full game wrap their body in a using block
 * around StartedGame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Cyrivan;
using Cyrivan.BugReporterNs;
using Cyrivan.CccLodNs;
using Cyrivan.EffectNs;
using Cyrivan.OptionNs;
using Cyrivan.ScenarioNs;
using Cyrivan.ScreenMaskNs;
using Cyrivan.UISystemNs;
using RedmineStandIn;
using Pelnorex.ImageEffect;
using ShaderNs;
using UnityStandardAssets.ImageEffects;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class FxTests
    {
        /// <summary>
        /// Writes a field, public or private, looked up on the target's runtime type; a misspelt
        /// name makes GetField return null, so SetValue then throws NullReferenceException.
        /// </summary>
        static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
        }

        /// <summary>
        /// Throws from Update on every frame it is enabled, so one Tick raises an unhandled
        /// exception inside the frame loop.
        /// </summary>
        class Thrower : MonoBehaviour
        {
            void Update()
            {
                throw new InvalidOperationException("broken frame");
            }
        }

        [Fact]
        public void FirstExceptionOpensTheErrorPopupAndAnErrorLogDoesNot()
        {
            GameObject go = new GameObject("GameLog");
            GameLogView view = go.AddComponent<GameLogView>();
            // The popup view starts hidden, so the test can see which kind of log switches it on.
            view.enabled = false;
            GameLog log = go.AddComponent<GameLog>();

            // An error log, even one whose text names an exception type, must leave the view
            // hidden.
            Debug.LogError("NullReferenceException mentioned in an error");
            Assert.False(view.enabled);

            GameObject thrower = new GameObject("thrower");
            thrower.AddComponent<Thrower>();
            // One frame runs Thrower.Update; its exception must enable the view and leave GameLog
            // disabled.
            EngineLoop.Tick(0.02f);
            Assert.True(view.enabled);
            Assert.False(log.enabled);

            Object.Destroy(thrower);
            Object.Destroy(go);
            // Object.Destroy takes effect only at the end of a frame, so a zero-length tick
            // removes the objects before the next test.
            EngineLoop.Tick(0f);
        }

        [Fact]
        public void MaskFadesInHoldsAndFadesOutByItselfAnnouncingEachState()
        {
            // Paired with Terminate at the end, so FadeMask.Instance is available for the test.
            SingletonRunner.Launch();
            GameObject ui = new GameObject("DelayMask");
            ui.AddComponent<TMPro.TextMeshProUGUI>();
            CanvasGroup group = ui.AddComponent<CanvasGroup>();
            ui.AddComponent<DelayMaskCtr>();
            // A zero tick lets DelayMaskCtr set itself up before the fade is requested.
            EngineLoop.Tick(0f);

            List<FadeState> states = new List<FadeState>();
            Action<FadeState> record = s => states.Add(s);
            FadeMask.Instance.StateChangedEvent += record;
            object mine = new object();
            // The user data object is checked below to come back by reference through UserData.
            FadeMask.Instance.FadeIn(0f, 1f, "tips", true, -1, mine);
            // Three half-second frames, 1.5 s in all, must move through wait, fade in, keep and
            // wait-for-fade-out, with the canvas fully opaque at the end.
            for (int i = 0; i < 3; i++)
            {
                EngineLoop.Tick(0.5f);
            }
            Assert.Equal(new[] { FadeState.WaitFadeIn, FadeState.FadeIn, FadeState.FadeKeep, FadeState.WaitFadeOut }, states);
            Assert.Equal(1f, group.alpha);
            Assert.Same(mine, FadeMask.Instance.UserData);

            // Two more seconds with no further call must finish the fade-out on its own, ending at
            // Max with the mask object deactivated.
            for (int i = 0; i < 4; i++)
            {
                EngineLoop.Tick(0.5f);
            }
            Assert.Equal(FadeState.Max, states.Last());
            Assert.Equal(FadeState.Max, FadeMask.Instance.CurState);
            Assert.False(group.gameObject.activeSelf);

            FadeMask.Instance.StateChangedEvent -= record;
            SingletonRunner.Terminate();
            Object.Destroy(ui);
            EngineLoop.Tick(0f);
        }

        [Fact]
        public void EffectsAreMadeByTheirTableIdAndAnUnknownIdMakesNone()
        {
            using (new StartedGame())
            {
                // The created object is named after its table id and placed at the given position.
                GameObject effect = EffectMgr.Self.Create(new Vector3(1f, 2f, 3f), 1000017);
                Assert.Equal("1000017", effect.name);
                Assert.Equal(new Vector3(1f, 2f, 3f), effect.transform.position);

                Transform model = new GameObject("model").transform;
                // The transform overload parents the new effect under the given model.
                Assert.Same(model, EffectMgr.Self.Create(model, 1000017, 0f, true).transform.parent);

                // An id with no table entry yields null rather than an object.
                Assert.Null(EffectMgr.Self.Create(Vector3.zero, 42));
            }
        }

        [Fact]
        public void MainSceneEffectsShowOnlyWhileTheMainScenarioIsLoaded()
        {
            using (new StartedGame())
            {
                GameObject fx = new GameObject("fx");
                EffectCtr ctr = new GameObject("effects").AddComponent<EffectCtr>();
                SetField(ctr, "mainSceneFx", new[] { fx });
                // Two frames let EffectCtr start with its injected array before any scene change.
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);

                // Builds the dungeon scene's objects so that loading that scenario can complete
                // inside the test.
                DungeonWeatherTests.SceneObjects(Scenes.Voxeldungeon, "Dev/VoxelDungeon");
                ScenarioModule.Self.LoadScenario(Scenes.Voxeldungeon);
                // Three frames for the load; the main-scene effect must then be hidden.
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                Assert.False(fx.activeSelf);

                // Back in the main scenario, the effect must show again within two frames.
                ScenarioModule.Self.LoadScenario(Scenes.Main);
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                Assert.True(fx.activeSelf);
            }
        }

        [Fact]
        public void MaskValueRunsFromItsStartToItsEndOverTheDelay()
        {
            GameObject go = new GameObject("masked");
            MeshRenderer renderer = go.AddComponent<MeshRenderer>();
            renderer.material = new Material((Shader)null);
            MaskValue mask = go.AddComponent<MaskValue>();
            // Runs _Mask from 1 to 0 over 2 s; after 1 s it is halfway, 1 + (0 − 1) × 1/2 = 0.5.
            mask.SetMaskValue("_Mask", 1f, 0f, 2f);
            EngineLoop.Tick(1f);
            Assert.Equal(0.5f, renderer.material.GetFloat("_Mask"), 3);
            Assert.Equal(0f, renderer.material.GetFloat("_UseAO"));
            // 1.5 s more carries the run past its 2 s delay (2.5 s in all), and the component must
            // disable itself.
            EngineLoop.Tick(1.5f);
            Assert.False(mask.enabled);
            // A second run, set and switched on again, starts from its own beginning.
            mask.SetMaskValue("_Mask", 0f, 1f, 2f);
            mask.enabled = true;
            EngineLoop.Tick(1f);
            Assert.True(mask.enabled);
            // From 0 to 1 over 2 s is again 0.5 after 1 s, which holds only if the elapsed time
            // restarted rather than carrying on from the 2.5 s of the first run.
            Assert.Equal(0.5f, renderer.material.GetFloat("_Mask"), 3);
            Object.Destroy(go);
        }

        [Fact]
        public void FocusedButtonBrightensOthersDimAndTheFocusMarkerGlidesToIt()
        {
            GameObject menu = new GameObject("menu");
            InterfaceMovement.ButtonManager manager = menu.AddComponent<InterfaceMovement.ButtonManager>();
            InterfaceMovement.Button[] buttons = new InterfaceMovement.Button[2];
            for (int i = 0; i < 2; i++)
            {
                GameObject b = new GameObject("button" + i);
                b.transform.SetParent(menu.transform);
                // Buttons stand at x = 0 and x = 4 under the menu, each starting with alpha 0.75.
                b.transform.position = new Vector3(4f * i, 0f, 0f);
                b.AddComponent<MeshRenderer>().material = new Material((Shader)null) { color = new Color(1f, 1f, 1f, 0.75f) };
                buttons[i] = b.AddComponent<InterfaceMovement.Button>();
            }
            GameObject marker = new GameObject("focus");
            marker.transform.SetParent(menu.transform);
            // The marker starts at the origin, where button 0 stands.
            marker.AddComponent<InterfaceMovement.ButtonFocus>();
            // Focus goes to the button at x = 4.
            manager.focusedButton = buttons[1];

            // After two 0.1 s frames the marker must be at x = 2, halfway to the focused button;
            // the focused alpha rises to 1 and the other drops to 0.5.
            EngineLoop.Tick(0.1f);
            EngineLoop.Tick(0.1f);
            Assert.Equal(2f, marker.transform.position.x, 3);
            Assert.Equal(1f, buttons[1].GetComponent<Renderer>().material.color.a, 3);
            Assert.Equal(0.5f, buttons[0].GetComponent<Renderer>().material.color.a, 3);
            Object.Destroy(menu);
        }

        [Fact]
        public void TestRotationTurnsTowardsItsTargetAndStopsOnceFacingIt()
        {
            GameObject go = new GameObject("turner");
            TestRotation turner = go.AddComponent<TestRotation>();
            GameObject target = new GameObject("target");
            target.transform.position = new Vector3(10f, 0f, 0f);
            // The target lies on +X while the turner starts facing +Z, leaving a 90° turn to make.
            SetField(turner, "target", target.transform);
            SetField(turner, "sencitivity", 2f);

            // Ticks for up to 6 s in 0.1 s frames and stops as soon as the component disables
            // itself, which it must have done while facing +X within 0.05.
            for (int i = 0; i < 60 && turner.enabled; i++)
            {
                EngineLoop.Tick(0.1f);
            }
            Assert.False(turner.enabled);
            Assert.True(Vector3.Distance(Vector3.right, go.transform.forward) < 0.05f);
            Object.Destroy(go);
            Object.Destroy(target);
        }

        [Fact]
        public void WeightedDistinctPickNeverTakesAZeroWeight()
        {
            // A fixed seed keeps the 20 draws repeatable.
            System.Random rand = new System.Random(7);
            for (int i = 0; i < 20; i++)
            {
                // Weights 0, 1 and 5 with two picks: only two items have a nonzero weight, so
                // every draw must return exactly a and b, in any order.
                List<string> picked = MathUtils.RandomWeightDistinctPick(new[] { "never", "a", "b" }, new List<int> { 0, 1, 5 }, 2, rand).ToList();
                Assert.Equal(new[] { "a", "b" }, picked.OrderBy(s => s));
            }
            // Two items against one weight must return null.
            Assert.Null(MathUtils.RandomWeightDistinctPick(new[] { "a", "b" }, new List<int> { 1 }, 1, rand));
        }

        [Fact]
        public void BezierSegmentPassesItsControlHullAndMeetsAPlaneWhereItCrossesIt()
        {
            // Control points (0,0,0), (0,1,0), (1,1,0), (1,0,0); at t = 0.5 the cubic weights are
            // 1/8, 3/8, 3/8, 1/8, giving x = (3 + 1)/8 = 0.5 and y = (3 + 3)/8 = 0.75.
            Cyrivan.Bezier.BezierObject curve = new Cyrivan.Bezier.BezierObject(Vector3.zero, Vector3.up, new Vector3(1f, 1f, 0f), Vector3.right);
            Assert.Equal(Vector3.zero, curve.GetPos(0f));
            Assert.Equal(Vector3.right, curve.GetPos(1f));
            Assert.True(Vector3.Distance(new Vector3(0.5f, 0.75f, 0f), curve.GetPos(0.5f)) < 1e-4f);

            // The plane x = 0.5 meets x(t) = 3t² − 2t³ at t = 0.5 and at (1 ± √3)/2, about 1.37
            // and −0.37; the array may hold those outer roots, so the test asks for exactly one
            // root in [0, 1].
            float[] roots = curve.IntersectWithPlane(Vector3.right, new Vector3(0.5f, 0f, 0f));
            Assert.Single(roots, t => t >= 0f && t <= 1f);
            Assert.Contains(roots, t => Mathf.Abs(t - 0.5f) < 1e-3f);
        }

        [Fact]
        public void SaveBlobsRoundTripThroughGZipAndCrc64IsTheWeVariant()
        {
            byte[] data = Encoding.ASCII.GetBytes("123456789");
            // Compressing and then decompressing must give back the same bytes.
            Assert.Equal(data, GZip.Decompress(GZip.Compress(data)));
            // Pins the checksum of the nine ASCII digits to a fixed value.
            Assert.Equal(0x62EC59E3F1A4F00AUL, CRC64.Compute(data));
            // The length overload over the first 9 of 10 bytes must ignore the trailing 0 and
            // match the whole nine-byte buffer.
            Assert.Equal(CRC64.Compute(data), CRC64.Compute(Encoding.ASCII.GetBytes("1234567890"), 9));
        }
        [Fact]
        public void OptionsStartFromDefaultsOnTheFirstRunAndComeBackFromPlayerPrefs()
        {
            WithSaves(() =>
            {
                // With an empty save folder, Init falls back to its defaults.
                OptionsMgr first = new OptionsMgr();
                first.Init();
                Assert.Equal(0.5f, (float)first.MusicVolume);
                Assert.Equal(5, (int)first.GraphicQuality);
                Assert.Equal(OptionsMgr.LockFrame, Application.targetFrameRate);
                // Argument order matters: the second value must come back as MusicVolume and the
                // fifth as VoiceVolume.
                first.Sound_ApplySettings(1f, 0.2f, 0.3f, 0.4f, 0.6f);
                // With the frame lock off, the next Init must leave targetFrameRate at −1.
                first.FrameLock.SetValue(false);
                first.SaveAllData();

                // A fresh manager in the same folder reads back what SaveAllData stored.
                OptionsMgr second = new OptionsMgr();
                second.Init();
                Assert.Equal(0.2f, (float)second.MusicVolume);
                Assert.Equal(0.6f, (float)second.VoiceVolume);
                Assert.Equal(-1, Application.targetFrameRate);
            });
        }

        static void WithSaves(Action test)
        {
            // Each test gets its own temp folder as the persistent data path, so saved options
            // never carry over between tests.
            string saves = Application.persistentDataPath;
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "options-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Application.persistentDataPath);
            try
            {
                test();
            }
            finally
            {
                // Runs even when the test fails: removes the folder, restores the path and resets
                // the global quality level to 3, which option tests change.
                Directory.Delete(Application.persistentDataPath, true);
                Application.persistentDataPath = saves;
                QualitySettings.SetQualityLevel(3);
            }
        }

        [Fact]
        public void FastestModeCutsTheFarClipAndLodAndTellsItsListeners()
        {
            WithSaves(() =>
            {
                OptionsMgr options = new OptionsMgr();
                options.Init();
                bool? told = null;
                // Holds the last value raised; null means it was never raised.
                options.Graphic_FastestModeChange += fast => told = fast;
                // The far clip numbers below are measured from quality level 3.
                QualitySettings.SetQualityLevel(3);

                // Fastest mode must tell listeners true, cap a requested 2000 far clip at 300 and
                // set the LOD bias to its custom value.
                options.Graphic_ApplyFastestMode(true);
                Assert.Equal(true, told);
                Assert.Equal(300f, options.GetCameraFarclip(2000f));
                Assert.Equal(OptionsMgr.FastestGraphicSetting.CustomLodLevelBias, CccLod.LevelBias);

                // Leaving it tells false, gives 1456.25 for 2000 at quality 3 and resets the bias
                // to 0.
                options.Graphic_ApplyFastestMode(false);
                Assert.Equal(false, told);
                Assert.Equal(1456.25f, options.GetCameraFarclip(2000f), 2);
                Assert.Equal(0, CccLod.LevelBias);
                // Outside fastest mode the far clip follows the quality level: quality 1 gives 500
                // for the same 2000.
                QualitySettings.SetQualityLevel(1);
                Assert.Equal(500f, options.GetCameraFarclip(2000f));
            });
        }

        [Fact]
        public void CameraRangeSkyAndDepthOfFieldFollowFastestMode()
        {
            WithSaves(() =>
            {
                // At quality 5 the controller must leave the camera's 2000 far clip untouched.
                QualitySettings.SetQualityLevel(5);
                GameObject go = new GameObject("camera");
                Camera camera = go.AddComponent<Camera>();
                camera.farClipPlane = 2000f;
                OptionItemCtr ctr = go.AddComponent<OptionItemCtr>();
                // The controller's scene references are set by reflection.
                SetField(ctr, "mainCamera", camera);
                SetField(ctr, "skyTex", go.AddComponent<SkyboxTexture>());
                SetField(ctr, "dof", go.AddComponent<DepthOfField>());
                SunShafts shafts = go.AddComponent<SunShafts>();
                shafts.enabled = false;
                SetField(ctr, "sunShafts", shafts);
                // After the first frame every effect is on, including the sun shafts that were
                // added disabled.
                EngineLoop.Tick(0.02f);
                Assert.Equal(2000f, camera.farClipPlane);
                Assert.True(go.GetComponent<SkyboxTexture>().enabled);
                Assert.True(go.GetComponent<DepthOfField>().enabled);
                Assert.True(shafts.enabled);

                // The global OptionsMgr singleton applies fastest mode straight to this camera:
                // far clip 300, sky texture and depth of field off.
                Singleton<OptionsMgr>.Self.Graphic_ApplyFastestMode(true);
                Assert.Equal(300f, camera.farClipPlane);
                Assert.False(go.GetComponent<SkyboxTexture>().enabled);
                Assert.False(go.GetComponent<DepthOfField>().enabled);

                // Switched back so the shared singleton does not stay in fastest mode after this
                // test.
                Singleton<OptionsMgr>.Self.Graphic_ApplyFastestMode(false);
                Object.Destroy(go);
                EngineLoop.Tick(0f);
            });
        }

        [Fact]
        public void ProjectSearchPagesThroughTheTrackerUntilItGivesUp()
        {
            using (RedmineServer server = new RedmineServer())
            {
                // The search reads its host from this environment variable, which points it at the
                // local test server.
                Environment.SetEnvironmentVariable("REDMINE_HOST", server.Host);
                SearchProjectIdFromHostedRedmine search = new GameObject("search").AddComponent<SearchProjectIdFromHostedRedmine>();
                // BeginSearch is private and returns the coroutine, so it is invoked by reflection
                // and started by hand.
                MethodInfo begin = typeof(SearchProjectIdFromHostedRedmine).GetMethod("BeginSearch", BindingFlags.Instance | BindingFlags.NonPublic);
                search.StartCoroutine((IEnumerator)begin.Invoke(search, null));
                // Forty frames of 0.02 s give the paging coroutine time to run through the
                // server's pages.
                for (int i = 0; i < 40; i++)
                {
                    EngineLoop.Tick(0.02f);
                }
                FieldInfo field = typeof(SearchProjectIdFromHostedRedmine).GetField("result", BindingFlags.Instance | BindingFlags.NonPublic);
                // The search must end with its not-found text and its private offset stopped at
                // 3300.
                Assert.Equal("can not found", field.GetValue(search));
                Assert.Equal(3300, typeof(SearchProjectIdFromHostedRedmine).GetField("offset", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(search));
                Object.Destroy(search.gameObject);
            }
        }
    }
}

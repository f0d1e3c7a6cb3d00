/*
 * Drives a started game frame by frame, pressing keys, the stick and gamepad buttons through
 * InputManager, then checks where the camera is, which controller runs it and which post effects
 * are on. Each test works inside a using of StartedGame, steps the engine with Frames and measures
 * distances from a head point 1.5 above the player, where the follow camera rests 8 away. Effect
 * and EffectOn reach the post effect list by reflection on non-public fields. One test saves prefs
 * in a first game and hands the file's text to a second, so a binding is checked across a restart.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Commonder;
using Cyrivan;
using Cyrivan.ACT;
using Cyrivan.ActorNs;
using Cyrivan.CameraSystemNs;
using Cyrivan.Conversations;
using Cyrivan.DungeonModuleNs;
using Cyrivan.GearSystem;
using Cyrivan.InputSolutionNs;
using Cyrivan.MessageSystem;
using Cyrivan.ScenarioNs;
using Cyrivan.TreasureRevealerNs;
using Cyrivan.UISystemNs;
using InControl;
using Pelnorex.PostEffect;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Xunit;
using Device = Cyrivan.InputSolutionNs.InputDevice;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The camera and the input as the player meets them: the follow camera, the talk view, the
    // menu's blur, the stick, rebinding and the gamepad.
    public class CameraInputJobsTests
    {
        /// <summary>
        /// Steps the engine count times, passing 0.1 to each tick, so Frames(10) hands the loop 1.0
        /// in all; zero or a negative count steps nothing.
        /// </summary>
        internal static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                EngineLoop.Tick(0.1f);
            }
        }

        /// <summary>
        /// A full press: held for one frame, then released for one, so a Tap takes two frames and
        /// ends with the key up.
        /// </summary>
        internal static void Tap(Key key)
        {
            InputManager.SetKey(key, true);
            Frames(1);
            InputManager.SetKey(key, false);
            Frames(1);
        }

        /// <summary>
        /// Asserts the follow camera sits 8 (±0.1) from the head point and behind the walk: the
        /// flattened camera offset must point against the walk direction with a dot under -0.9,
        /// within about 26 degrees of straight behind. If the player did not move, walked
        /// normalizes to zero, the dot is 0 and the check fails.
        /// </summary>
        static void AssertBehind(Transform camera, Transform player, Vector3 walked)
        {
            Vector3 back = camera.position - (player.position + new Vector3(0f, 1.5f, 0f));
            Assert.InRange(back.magnitude, 7.9f, 8.1f);
            Assert.True(Vector3.Dot(new Vector3(back.x, 0f, back.z).normalized, walked.normalized) < -0.9f);
        }

        [Fact]
        public void WalkingWithWOrTheStickTakesTheCameraAlongBehindThePlayer()
        {
            using (new StartedGame())
            {
                Frames(2);
                Transform camera = CameraManager.Instance.SourceTransform;
                Transform player = Player.Self.actor.transform;
                Vector3 from = player.position;
                // Ten frames held, then five released, so the camera has settled back to its
                // standing distance before the check.
                InputManager.SetKey(Key.W, true);
                Frames(10);
                InputManager.SetKey(Key.W, false);
                // Running holds the camera a step further out; stopped, it comes back in.
                Frames(5);
                AssertBehind(camera, player, player.position - from);

                from = player.position;
                // The stick's full forward push must move the player more than 5 over ten frames,
                // as the next assert checks, so AssertBehind never gets a zero walk.
                InputManager.SetLeftStick(new Vector2(0f, 1f));
                Frames(10);
                InputManager.SetLeftStick(Vector2.zero);
                Frames(5);
                Assert.True(Vector3.Distance(from, player.position) > 5f);
                AssertBehind(camera, player, player.position - from);
            }
        }

        // The villager's interact will start the talk through Talk2Npc (joined elsewhere).
        [Fact]
        public void TalkingToAVillagerTurnsTheCameraAndTheFocusToHerUntilTheTalkEnds()
        {
            using (new StartedGame())
            {
                Frames(2);
                // The talk screen's answer: the line's next, then the menu's Leave.
                Action<int> answer = null;
                // Both screens hand their answer callback as the third argument; the latest one
                // shown replaces the earlier.
                Action<object[]> onScreen = a => answer = (Action<int>)a[2];
                MessageManager.Instance.Subscribe("ShowDialogChoice", onScreen);
                MessageManager.Instance.Subscribe("ShowCommunicateChoice", onScreen);
                Actor emily = ActorMgr.Self.Get(4000001);
                Transform camera = CameraManager.Instance.SourceTransform;
                DepthOfField dof = camera.GetComponent<DepthOfField>();
                // Before the talk, the depth of field focuses on the player.
                Assert.Same(Player.Self.actor.transform, dof.focalTransform);

                ConversationManager.Self.Talk2Npc(emily);
                Frames(30);
                Assert.Equal("FocusTargetCamera", CameraManager.Instance.CurrentCameraControllerName);
                Vector3 head = emily.transform.position + new Vector3(0f, 1.7f, 0f);
                // The talk camera is 3 (±0.1) from a point 1.7 above her feet, and a dot above
                // 0.99 means it looks at that point within about 8 degrees.
                Assert.InRange(Vector3.Distance(camera.position, head), 2.9f, 3.1f);
                Assert.True(Vector3.Dot(camera.forward, (head - camera.position).normalized) > 0.99f);
                Assert.Same(emily.transform, dof.focalTransform);

                // answer is read at each call, so the second call reaches whichever screen
                // subscribed its callback last, with no frame in between.
                answer(0);
                answer(2);
                Frames(30);
                Assert.Equal("StandardThirdPersonCamera", CameraManager.Instance.CurrentCameraControllerName);
                Assert.Same(Player.Self.actor.transform, dof.focalTransform);
                // The handlers are removed so they do not outlive this test's game.
                MessageManager.Instance.Unsubscribe("ShowDialogChoice", onScreen);
                MessageManager.Instance.Unsubscribe("ShowCommunicateChoice", onScreen);
            }
        }

        // The main camera's post effect T.
        static T Effect<T>()
        {
            // Reads the controller's non-public asset field, then that asset's non-public
            // effectList. Single throws unless exactly one effect in the list is a T; a missing
            // field name leaves GetField null and the call throws.
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            object asset = typeof(PostEffectCtr).GetField("asset", flags).GetValue(PostEffectCtr.PostEffect);
            IList effects = (IList)typeof(PostEffectAsset).GetField("effectList", flags).GetValue(asset);
            return effects.OfType<T>().Single();
        }

        // Whether the main camera's post effect T is on.
        static bool EffectOn<T>()
        {
            BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            // The flag is a non-public field of EffectBase, so T must be an EffectBase type or
            // GetValue throws.
            return (bool)typeof(EffectBase).GetField("enable", flags).GetValue(Effect<T>());
        }

        [Fact]
        public void AWallBetweenTheCameraAndThePlayerBringsTheCameraIn()
        {
            using (new StartedGame())
            {
                Frames(2);
                Transform camera = CameraManager.Instance.SourceTransform;
                // The same head point FromHead and AssertBehind use; the camera starts 8 from it.
                Vector3 head = Player.Self.actor.transform.position + new Vector3(0f, 1.5f, 0f);
                Assert.InRange(Vector3.Distance(camera.position, head), 7.9f, 8.1f);
                GameObject wall = new GameObject("Wall");
                // The wall goes on the Ground layer; the camera is expected to pull in for it
                // there.
                wall.layer = Layers.Ground;
                // Placed halfway along the sight line, about 4 from the head, so a camera brought
                // under 4 is nearer than the wall's centre.
                wall.transform.position = Vector3.Lerp(head, camera.position, 0.5f);
                BoxCollider box = wall.AddComponent<BoxCollider>();
                box.size = new Vector3(2f, 2f, 2f);
                Frames(10);
                Assert.True(Vector3.Distance(camera.position, head) < 4f);
                // It stays in front of the wall by more than its near clip plane, so the view does
                // not cut into it.
                float nearClip = CameraManager.Instance.SourceCamera.nearClipPlane;
                Assert.True(Vector3.Distance(box.bounds.ClosestPoint(camera.position), camera.position) > nearClip);
                Object.Destroy(wall);
            }
        }

        [Fact]
        public void TheEscMenuBlursTheViewAndClosingItClearsIt()
        {
            using (new StartedGame())
            {
                Frames(2);
                // The controller that Effect reads must be the one on the main camera, or the blur
                // checks would read another camera's effects.
                Assert.Same(CameraManager.Instance.SourceCamera.GetComponent<PostEffectCtr>(), PostEffectCtr.PostEffect);
                Assert.False(EffectOn<Blur>());
                // Esc counts when let go; the menu comes up the frame after.
                Tap(Key.Escape);
                // The extra frame after the release is when the menu comes up.
                Frames(1);
                Assert.Equal(UIStateMgr.StateType.EscPanel, UIStateMgr.Instance.currentState.type);
                Assert.True(EffectOn<Blur>());
                // The menu turns on only the blur; the gray scale stays off.
                Assert.False(EffectOn<GrayScale>());
                Tap(Key.Escape);
                Frames(1);
                Assert.Equal(UIStateMgr.StateType.Play, UIStateMgr.Instance.currentState.type);
                Assert.False(EffectOn<Blur>());
                // A sender sets the blur's radius and fade through the controller by their names.
                PostEffectCtr.PostEffect.SetFloatValue(Blur.BlurRadius, 0.25f);
                PostEffectCtr.PostEffect.SetFloatValue(Blur.Fade, 0.5f);
                // 0.25 and 0.5 are exact in binary floating point, so the reads can be compared
                // with no tolerance.
                Assert.Equal(0.25f, Effect<Blur>().blurRadius);
                Assert.Equal(0.5f, Effect<Blur>().fade);
            }
        }

        [Fact]
        public void BloomIsOffInTheVoxelDungeonAndBackOnInMain()
        {
            using (new StartedGame())
            {
                Frames(2);
                // The profile is fetched once and read after each load, so each scene change must
                // switch bloom on this same profile.
                PostProcessingProfile profile = CameraManager.Instance.SourceCamera.GetComponent<PostProcessingCtr>().profile;
                Assert.True(profile.bloom.enabled);
                // Readies the dungeon scene's objects with the helper DungeonWeatherTests uses,
                // before the scenario loads.
                DungeonWeatherTests.SceneObjects(Scenes.Voxeldungeon, "Dev/VoxelDungeon");
                ScenarioModule.Self.LoadScenario(Scenes.Voxeldungeon);
                Frames(2);
                Assert.False(profile.bloom.enabled);
                ScenarioModule.Self.LoadScenario(Scenes.Main);
                Frames(2);
                Assert.True(profile.bloom.enabled);
            }
        }

        [Fact]
        public void JumpReboundToGOnTheBindingsPanelJumpsOnGAndStaysSoAfterARestart()
        {
            // Declared outside both games so the saved text from the first reaches the second.
            string prefs;
            using (new StartedGame())
            {
                Frames(2);
                // The dev bindings panel as a test scene holds it: a Listen button per action, Jump's
                // the fourth.
                GameObject panel = new GameObject("Bindings");
                // One frame lets the panel draw before its buttons are clicked.
                panel.AddComponent<TestPlayerActionModule>();
                Frames(1);
                // Four Listen clicks, then a frame, leave the module listening for Jump, as the
                // next assert checks.
                for (int i = 0; i < 4; i++)
                {
                    GUILayout.Click("Listen");
                }
                Frames(1);
                Assert.True(PlayerActionModule.Self.IsListeningForBinding(ActionType.ActionJump));
                // Tapping G ends the listening and binds Jump to G; the panel's text shows the new
                // key and, with G released, not pressing.
                Tap(Key.G);
                Assert.False(PlayerActionModule.Self.IsListeningForBinding(ActionType.ActionJump));
                Assert.Contains("ActionJump->G:not pressing", GUILayout.Texts);
                GUILayout.Click("Save");
                Frames(1);
                // Save writes the prefs; the whole file's text is kept to start the second game
                // with.
                prefs = File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"));
                Object.Destroy(panel);
            }
            using (new StartedGame(prefs))
            {
                Frames(2);
                // In the restarted game the old Space key no longer starts a jump, while G does
                // within one frame.
                InputManager.SetKey(Key.Space, true);
                Frames(1);
                Assert.False(Player.Self.IsActionRunning(ACType.Jump));
                InputManager.SetKey(Key.Space, false);
                InputManager.SetKey(Key.G, true);
                Frames(1);
                Assert.True(Player.Self.IsActionRunning(ACType.Jump));
                InputManager.SetKey(Key.G, false);
            }
        }

        [Fact]
        public void AGamepadButtonSwitchesToTheGamepadWhichHidesTheMenusCursorAKeySwitchesBackAndTheStickAgain()
        {
            using (new StartedGame())
            {
                Frames(2);
                // The Esc menu is open here, so its cursor shows.
                Tap(Key.Escape);
                Frames(1);
                Assert.True(Cursor.visible);
                InputManager.SetButton(InputControlType.Action1, true);
                Frames(1);
                InputManager.SetButton(InputControlType.Action1, false);
                // One frame with the button down is enough to switch the device, but the cursor
                // hides only a frame later, as the asserts after the next Frames check.
                Assert.Equal(Device.XboxJoystick, Singleton<InputDeviceDetector>.Instance.CurDevice);
                Frames(1);
                Assert.False(Cursor.visible);
                Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

                // A key press switches back to mouse and keyboard, and the cursor returns the
                // frame after.
                InputManager.SetKey(Key.W, true);
                Frames(1);
                InputManager.SetKey(Key.W, false);
                Assert.Equal(Device.MouseKeyboard, Singleton<InputDeviceDetector>.Instance.CurDevice);
                Frames(1);
                Assert.True(Cursor.visible);
                // The stick alone, with no button, switches to the gamepad again.
                InputManager.SetLeftStick(new Vector2(0f, 1f));
                Frames(1);
                InputManager.SetLeftStick(Vector2.zero);
                Assert.Equal(Device.XboxJoystick, Singleton<InputDeviceDetector>.Instance.CurDevice);
            }
        }

        [Fact]
        public void AfterTheCharacterCreatorTheAxeChosenInTheBarIsHeld()
        {
            using (new StartedGame())
            {
                Frames(2);
                // The starting tools go to the bar, the axe first, in its chosen slot.
                Assert.True(Cmd.Self.Execute("AddToolItem"));
                // After the command the axe, 1004001, is held.
                Assert.Equal(1004001, Player.Self.GetHoldItem().ItemDataId);

                // The creator as the launch screen opens it; switching the sex there holds nothing.
                MessageManager.Instance.Dispatch("PlayerEditUI", null);
                Frames(2);
                Transform creator = UIStateComm.Instance.uiRoot.transform.Find("PlayerEditUI");
                Assert.Null(Player.Self.GetHoldItem());
                creator.Find("Sex/Woman").GetComponent<Button>().onClick.Invoke();
                creator.Find("Confirm").GetComponent<Button>().onClick.Invoke();
                Frames(2);
                // Confirming leaves the creator for play and puts the same axe back in hand, with
                // its object in the scene.
                Assert.Equal(UIStateMgr.StateType.Play, UIStateMgr.Instance.currentState.type);
                Assert.Equal(1004001, Player.Self.GetHoldItem().ItemDataId);
                Assert.NotNull(Player.Self.HoldingObj);
            }
        }

        static float FromHead(Transform camera)
        {
            // Distance from the camera to the head point 1.5 above the player's feet; the follow
            // camera rests at 8.
            return Vector3.Distance(camera.position, Player.Self.actor.transform.position + new Vector3(0f, 1.5f, 0f));
        }

        [Fact]
        public void TheTreasureAimModePutsTheViewOverTheShoulderAndEscGivesTheFollowCameraBack()
        {
            using (new StartedGame())
            {
                Frames(2);
                // The scene's treasure finder.
                GameObject revealer = new GameObject("TreasureRevealer");
                // The finder has to be in the scene for R to start the aim mode.
                revealer.AddComponent<TreasureRevealer>();
                Transform camera = CameraManager.Instance.SourceTransform;

                Tap(Key.R);
                Frames(30);
                Assert.Equal("AcrossShoulderCamera", CameraManager.Instance.CurrentCameraControllerName);
                // Over the shoulder the camera comes in to about 2.6 from the head, against 8 for
                // the follow camera.
                Assert.InRange(FromHead(camera), 2.5f, 2.7f);

                Tap(Key.Escape);
                Frames(30);
                Assert.Equal("StandardThirdPersonCamera", CameraManager.Instance.CurrentCameraControllerName);
                Assert.InRange(FromHead(camera), 7.9f, 8.1f);
                Object.Destroy(revealer);
            }
        }

        [Fact]
        public void FreeMoveFliesTheViewWhileThePlayerStaysAndItsEndGivesTheFollowCameraAndWalkingBack()
        {
            using (new StartedGame())
            {
                Frames(2);
                Transform camera = CameraManager.Instance.SourceTransform;
                Transform player = Player.Self.actor.transform;
                Vector3 stands = player.position;
                Assert.True(Cmd.Self.Execute("StartFreeMove"));
                Frames(1);
                Assert.Equal("FreeCamera", CameraManager.Instance.CurrentCameraControllerName);

                Vector3 from = camera.position;
                // The camera's forward flattened to the ground, so the next assert measures only
                // horizontal flight.
                Vector3 forward = new Vector3(camera.forward.x, 0f, camera.forward.z).normalized;
                InputManager.SetKey(Key.W, true);
                Frames(10);
                InputManager.SetKey(Key.W, false);
                // Ten frames of W fly the camera about 12 along that forward, and ten of Q raise
                // it about 6.
                Assert.InRange(Vector3.Dot(camera.position - from, forward), 11f, 13f);
                from = camera.position;
                InputManager.SetKey(Key.Q, true);
                Frames(10);
                InputManager.SetKey(Key.Q, false);
                Assert.InRange(camera.position.y - from.y, 5.5f, 6.5f);
                // While the camera flies, the player stays put to within 0.01.
                Assert.True(Vector3.Distance(stands, player.position) < 0.01f);

                Assert.True(Cmd.Self.Execute("EndFreeMove"));
                // W is held after the command to show walking is back: the player moves more than
                // 5 and the follow camera returns to 8.
                InputManager.SetKey(Key.W, true);
                Frames(30);
                InputManager.SetKey(Key.W, false);
                Frames(30);
                Assert.Equal("StandardThirdPersonCamera", CameraManager.Instance.CurrentCameraControllerName);
                Assert.True(Vector3.Distance(stands, player.position) > 5f);
                Assert.InRange(FromHead(camera), 7.9f, 8.1f);
            }
        }

        [Fact]
        public void FastRunningTakesTheCameraOutToItsStepARollBringsItInAndStoppingGivesTheNormalDistanceBack()
        {
            using (new StartedGame())
            {
                Frames(2);
                Transform camera = CameraManager.Instance.SourceTransform;
                InputManager.SetKey(Key.W, true);
                InputManager.SetKey(Key.LeftShift, true);
                Frames(8);
                // Distances step with speed: about 10 while running fast, 9 while running and 8
                // standing.
                Assert.InRange(FromHead(camera), 9.9f, 10.1f);
                InputManager.SetKey(Key.LeftShift, false);
                Frames(8);
                Assert.InRange(FromHead(camera), 8.9f, 9.1f);
                InputManager.SetKey(Key.W, false);
                Frames(8);
                Assert.InRange(FromHead(camera), 7.9f, 8.1f);

                // Starts at the standing distance, so only a real dip during the roll can bring it
                // under 6.5.
                float nearest = 8f;
                InputManager.SetKey(Key.LeftControl, true);
                for (int i = 0; i < 8; i++)
                {
                    Frames(1);
                    // Control is down for the first frame only; later releases in the loop change
                    // nothing.
                    InputManager.SetKey(Key.LeftControl, false);
                    nearest = Mathf.Min(nearest, FromHead(camera));
                }
                Assert.True(nearest < 6.5f);
                // Thirty frames after the roll the camera is back at 8.
                Frames(30);
                Assert.InRange(FromHead(camera), 7.9f, 8.1f);
            }
        }

        [Fact]
        public void ADungeonCloseUpFollowsItsPathAndGivesTheViewBackAtItsEnd()
        {
            using (new StartedGame())
            {
                Frames(2);
                Transform camera = CameraManager.Instance.SourceTransform;
                Vector3 at = Player.Self.actor.transform.position;
                // The scene's camera path, its points in order, and the close-up's gear: an area
                // around the player whose executor plays the path.
                GameObject path = new GameObject("CloseUpPath");
                GameObject start = new GameObject("Point0");
                start.transform.parent = path.transform;
                // Both points share a z of 10 behind the player and a height of 5; they differ
                // only in x, by 10.
                start.transform.position = at + new Vector3(0f, 5f, -10f);
                GameObject end = new GameObject("Point1");
                end.transform.parent = path.transform;
                end.transform.position = at + new Vector3(10f, 5f, -10f);
                GameObject closeUp = new GameObject("CloseUp");
                Executor executor = closeUp.AddComponent<Executor>();
                closeUp.AddComponent<RD_ToggleCameraCloseUp2>().id = "CloseUpPath";
                GameObject area = new GameObject("Area");
                area.transform.position = at;
                // The 4 by 4 by 4 box centred on the player holds the player from the start, so
                // the trigger fires without a step.
                area.AddComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
                InAreaTrigger trigger = area.AddComponent<InAreaTrigger>();
                // The player never leaves the area, so the long cool-down keeps the trigger from
                // playing the close-up again within the test.
                trigger.coolDownTime = 100f;
                trigger.executorList.Add(executor);

                Frames(11);
                // After eleven frames the camera is about halfway along the path, 4 to 6 of its 10
                // in x, still at the points' shared z to three decimals.
                Assert.InRange(camera.position.x - at.x, 4f, 6f);
                Assert.Equal(start.transform.position.z, camera.position.z, 3);
                // Twelve frames more, 23 in all, and the path is done and the follow camera is
                // back at 8 from the head.
                Frames(12);
                Assert.InRange(FromHead(camera), 7.9f, 8.1f);
                Object.Destroy(path);
                Object.Destroy(closeUp);
                Object.Destroy(area);
            }
        }
    }
}

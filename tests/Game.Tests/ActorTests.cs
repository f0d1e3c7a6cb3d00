/*
 * Checks three actor-side services under xUnit. The first is the player action module's key
 * bindings, round-tripped through PlayerPrefs. The second is the input solution stack with its
 * per-frame Update and Exit callbacks and its disable holders. The third is CameraAgent.Lerp
 * blending two camera poses along with their custom attributes. The first two facts run inside
 * StartedGame and advance with EngineLoop.Tick, while the camera fact needs no running game.
 */
using System;
using System.IO;
using Cyrivan;
using Cyrivan.CameraSystemNs;
using Cyrivan.InputSolutionNs;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    // The actor area: input modes and bindings, camera poses.
    public class ActorTests
    {
        /// <summary>
        /// Saved bindings are Name=Key lines. LoadBindings applies the listed actions and leaves
        /// unlisted ones, such as ActionInteract, at their default F. After ResetBindings,
        /// SaveBindings writes the defaults back, with several keys for one action joined by
        /// commas. ListenBinding marks only the named action as waiting for a new key.
        /// </summary>
        [Fact]
        public void BindingsLoadFromTheSaveResetToDefaultsAndSaveAgain()
        {
            using (new StartedGame())
            {
                PlayerActionModule actions = PlayerActionModule.Self;
                Assert.Equal("Left Mouse Button", actions.GetTooltipItem(ActionType.ActionAttack).PcKeyName);

                PlayerPrefs.SetString("PortiaBindings_Version4.0", "ActionAttack=K\nActionJump=Right Mouse Button\n");
                actions.LoadBindings();
                Assert.Equal("K", actions.GetTooltipItem(ActionType.ActionAttack).PcKeyName);
                Assert.Equal("Right Mouse Button", actions.GetTooltipItem(ActionType.ActionJump).PcKeyName);
                Assert.Equal("F", actions.GetTooltipItem(ActionType.ActionInteract).PcKeyName);

                actions.ResetBindings();
                actions.SaveBindings();
                Assert.Contains("ActionAttack=Left Mouse Button,Action3\n", PlayerPrefs.GetString("PortiaBindings_Version4.0"));
                Assert.Contains("ActionJump=Space\n", PlayerPrefs.GetString("PortiaBindings_Version4.0"));

                actions.ListenBinding(ActionType.ActionRoll);
                Assert.True(actions.IsListeningForBinding(ActionType.ActionRoll));
                Assert.False(actions.IsListeningForBinding(ActionType.ActionJump));
            }
        }

        /// <summary>
        /// With UIBase pushed over Gaming, the next tick updates only UIBase, and Gaming's Exit has
        /// run once. A holder registered with AddDisable stops the top mode's Update for as long as
        /// it stays registered. PopTo drops the entries above Gaming so Gaming updates again, and
        /// popping the last mode leaves Current as Empty.
        /// </summary>
        [Fact]
        public void InputModesStackAndOnlyTheTopOneReadsUnlessHeldOff()
        {
            using (new StartedGame())
            {
                InputSolutionModule input = InputSolutionModule.Self;
                // The start pushed playing (PlayerInputCreator); this test builds its own stack.
                input.Pop();
                Counting gaming = new Counting();
                Counting ui = new Counting();
                input.Set(SolutionType.Gaming, gaming);
                input.Set(SolutionType.UIBase, ui);
                input.Push(SolutionType.Gaming);
                input.Push(SolutionType.UIBase);
                EngineLoop.Tick(0.02f);
                Assert.Equal(new[] { 0, 1 }, new[] { gaming.updates, ui.updates });
                Assert.Equal(1, gaming.exits);

                BoolTrue hold = new BoolTrue();
                input.AddDisable(hold);
                EngineLoop.Tick(0.02f);
                Assert.Equal(1, ui.updates);
                input.RemoverDisable(hold);

                // A second UIBase is pushed so PopTo has more than one entry above Gaming to
                // remove.
                input.Push(SolutionType.UIBase);
                input.PopTo(SolutionType.Gaming);
                Assert.Equal(SolutionType.Gaming, input.Current);
                EngineLoop.Tick(0.02f);
                Assert.Equal(1, gaming.updates);
                input.Pop();
                Assert.Equal(SolutionType.Empty, input.Current);
            }
        }

        /// <summary>
        /// Counts the framework's Update and Exit calls so the fact can tell which mode ran and
        /// when one was left.
        /// </summary>
        class Counting : InputSolution
        {
            public int updates;
            public int exits;

            protected override void Update()
            {
                updates++;
            }

            protected override void Exit()
            {
                exits++;
            }
        }

        /// <summary>
        /// Lerp writes into its first argument. At 0.5, position 0 to 2 gives 1, field of view 60
        /// to 70 gives 65, and Sync_Distance, set on both sides, blends 4 to 8 to give 6.
        /// </summary>
        [Fact]
        public void AgentLerpBlendsPoseAndTheAttributesBothSidesHold()
        {
            CameraAgent a = new CameraAgent { Position = Vector3.zero, Rotation = Quaternion.identity, FieldOfView = 60f };
            CameraAgent b = new CameraAgent { Position = new Vector3(2f, 0f, 0f), Rotation = Quaternion.identity, FieldOfView = 70f };
            CameraUtility.SetCustomAttribute(a, "Sync_Distance", 4f);
            CameraUtility.SetCustomAttribute(b, "Sync_Distance", 8f);

            CameraAgent.Lerp(a, b, 0.5f);
            Assert.Equal(new Vector3(1f, 0f, 0f), a.Position);
            Assert.Equal(65f, a.FieldOfView);
            Assert.Equal(6f, CameraUtility.GetCustomAttributeFloatValue(a, "Sync_Distance"));

            // Past 1 the pose stops at b while the lens goes on.
            CameraAgent.Lerp(a, b, 1.5f);
            Assert.Equal(b.Position, a.Position);
            // a already holds 65 from the first blend, so 65 + (70 − 65) × 1.5 gives 72.5.
            Assert.Equal(72.5f, a.FieldOfView);
        }
    }
}

/*
 * Drives the HUD's prompts from a running game: each test starts a game, advances the engine in
 * fixed ticks, then presses the input or calls the module that raises a prompt. It then reads the
 * prompt's objects by path under UIStateComm's transform. Hud resolves those paths, and Click
 * presses a button and then runs one 0.02 s frame, so asserts made after a click see its effects.
 * Every test runs inside a using block, so the started game is disposed however the test ends.
 */
using System;
using System.Collections.Generic;
using Ccc;
using Commonder;
using Cyrivan;
using Cyrivan.HomeNs;
using Cyrivan.HomeViewerNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.ItemSystem;
using Cyrivan.Missions;
using Cyrivan.ModuleNs;
using Cyrivan.TipsNs;
using Cyrivan.TreeNs;
using Cyrivan.UISystemNs;
using Fenbemex;
using InControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using StateType = Cyrivan.UISystemNs.UIStateMgr.StateType;
using static Game.Tests.PlayerTests;

namespace Game.Tests
{
    // The HUD's answers to the game's messages: the question box, the reward box, the wake-up
    // mask and the player guide's tips, driven from the jobs that send them.
    public class PromptJobsTests
    {
        /// <summary>
        /// Transform.Find returns null when the path is missing, so a renamed HUD object shows up
        /// as a NullReferenceException in the caller rather than as a failed assert.
        /// </summary>
        static Transform Hud(string path)
        {
            return UIStateComm.Instance.transform.Find(path);
        }

        static void Click(string path)
        {
            Hud(path).GetComponent<Button>().onClick.Invoke();
            // The frame lets the listeners that the click started run before the caller asserts.
            EngineLoop.Tick(0.02f);
        }

        [Fact]
        public void TheCreatorsEscAsksAndOnlyItsConfirmGoesBackToTheTitle()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                Module<GameMgr>.Self.ExitGaming();
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                // The title's new-game button opens the character creator, which must be the
                // current state for the Esc checks below to mean anything.
                UIStateComm.Instance.uiRoot.transform.Find("StartUI/NewGame").GetComponent<Button>().onClick.Invoke();
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.EditPlayer, UIStateMgr.Instance.currentState.type);

                // Esc in the creator raises the question box instead of leaving at once; Cancel
                // must close the box and keep the EditPlayer state.
                Tap(Key.Escape);
                Assert.True(Hud("ChoiceTips/Box").gameObject.activeSelf);
                Click("ChoiceTips/Box/Cancel");
                Assert.False(Hud("ChoiceTips/Box").gameObject.activeSelf);
                Assert.Equal(StateType.EditPlayer, UIStateMgr.Instance.currentState.type);

                Tap(Key.Escape);
                Click("ChoiceTips/Box/Confirm");
                // Confirm alone does not finish the switch; one more frame is needed before the
                // state reads Start.
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.Start, UIStateMgr.Instance.currentState.type);
            }
        }

        [Fact]
        public void StoppingAnAutomataAsksYesOrNoAndYesHandsOverWhatItMadeInTheRewardBox()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                UnitObjInfo placed = Module<FarmModule>.Self.PutUnit(ItemObject.CreateItem(8000001), new CeilIndex(0, 0), Rotation.Up);
                int machineId = ((AutomataMachine)placed.unit).MachineId;
                // The machine gets item 1500000, fuel and a running job; the clock then jumps 30
                // game minutes so the job has output waiting.
                Module<AutomataMgr>.Self.AddItemToMachine(machineId, 1500000, 2, 30f);
                Module<AutomataMgr>.Self.AddFuelToMachine(machineId, 50);
                Module<AutomataMgr>.Self.UseMachine(machineId, 1);
                EngineLoop.Tick(0.02f);
                AutomataMachineData machine = Module<AutomataMgr>.Self.GetMachine(machineId);
                TimeManager.Self.SetDateTime(TimeManager.Self.DateTime.AddMinutes(30), false, TimeManager.JumpingType.Test);
                EngineLoop.Tick(0.02f);
                // The count is taken before stopping, so the later greater-than check proves that
                // the confirm, and no earlier step, moved the output into the bag.
                int made = Module<Player>.Self.bag.GetItemCount(1500000);

                // The machine's screen is open from UseMachine, and F asks to stop the machine;
                // the box's confirm label must read "Yes".
                Tap(Key.F);
                Assert.Equal("Yes", Hud("ChoiceTips/Box/Confirm").GetComponent<TMPro.TextMeshProUGUI>().text);
                Assert.NotEmpty(machine.items);
                Click("ChoiceTips/Box/Confirm");
                Assert.Empty(machine.items);
                Assert.True(Module<Player>.Self.bag.GetItemCount(1500000) > made);
                Assert.True(Hud("Reward/Box").gameObject.activeSelf);
                // The reward box lists each item as its name followed by " x" and a count.
                Assert.StartsWith(ItemObject.CreateItem(1500000).ItemBase.Name + " x", Hud("Reward/Box/Items").GetComponent<TMPro.TextMeshProUGUI>().text);
                Tap(Key.Return);
                Assert.False(Hud("Reward/Box").gameObject.activeSelf);
                // Once Return closes the reward box, input goes back to the machine's own
                // solution, not to play.
                Assert.Equal(SolutionType.AutomataMachine, InputSolutionModule.Self.Current);
                // FarmModule leaves its pieces in the scene.
                UnityEngine.Object.Destroy(placed.viewer.gameObject);
            }
        }

        [Fact]
        public void SleepingShowsTheWakeUpMaskAndWhenItGoesTheMorningsMissionCheckWarns()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                MissionManager missions = MissionManager.Self;
                missions.AddMissionBaseInfo(new MissionBaseInfo { InstanceID = 1, MissionNO = 1, MissionNameId = 102001 });
                // The mission's limit mode sets its deadline at the sleep after the day it was
                // taken. The expected warning is built from the near-close format and the
                // mission's name string, so it matches the text the tip carries.
                missions.DeliverMission(missions.GetmissionBaseInfo(1), 0, "", (int)MissionTimeLimitMode.AfterDayBeforeSleep, "1");
                missions.ShowMissionReceiveDialog(1);
                string warning = string.Format(TextMgr.GetStr(MissionConstants.NearlyClose_tips), TextMgr.GetStr(102001));
                List<object> tips = new List<object>();
                // Only the first argument of each tip is kept, and that is the text compared
                // below.
                Action<object[]> heard = o => tips.Add(o[0]);
                Singleton<TipsMgr>.Instance.TipsEvent += heard;
                try
                {
                    GameObject mask = Hud("WakeUpMask/Mask").gameObject;
                    GameDateTime now = TimeManager.Self.DateTime;
                    // The clock is set half a minute short of three o'clock on the next day.
                    TimeManager.Self.SetDateTime(new GameDateTime(now.Year, now.Month, now.Day + 1, 2, 59, 30), false, TimeManager.JumpingType.Test);
                    // Up to 30 one-second ticks run, stopping as soon as the mask shows; the bound
                    // keeps a sleep that never starts from hanging the test.
                    for (int i = 0; i < 30 && !mask.activeSelf; i++)
                    {
                        EngineLoop.Tick(1f);
                    }
                    Assert.True(mask.activeSelf);
                    // While the mask is up the warning must not have been sent yet; it has to
                    // arrive only after the mask is gone, two ticks later.
                    Assert.DoesNotContain(warning, tips);
                    EngineLoop.Tick(1f);
                    EngineLoop.Tick(1f);
                    Assert.False(mask.activeSelf);
                    Assert.Contains(warning, tips);
                }
                finally
                {
                    // TipsMgr is a singleton, so the handler is removed in finally, even when an
                    // assert fails, and does not stay subscribed after the test.
                    Singleton<TipsMgr>.Instance.TipsEvent -= heard;
                }
            }
        }

        [Fact]
        public void TheFirstChopShowsTheLongPressTipOnTheGuideUntilItsTimeIsUp()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                Transform guide = Hud("PlayerGuide");
                // The player fells a tree with the axe the console gives: each stroke is a chop, the
                // tip shows for the first.
                GameObject model = CollisionJobsTests.TreeAhead();
                Assert.True(Cmd.Self.Execute("AddToolItem"));
                InputManager.SetMouse(Mouse.LeftButton, true);
                // The left button stays down for at most 50 ticks of 0.2 s, ten seconds, ending
                // early once tree 0 is no longer a trunk.
                for (int i = 0; i < 50 && Module<TreesManager>.Self.IsTrunk(0); i++)
                {
                    EngineLoop.Tick(0.2f);
                }
                InputManager.SetMouse(Mouse.LeftButton, false);
                // Every stroke is a chop, yet the guide must hold exactly one tip.
                Assert.Equal(1, guide.childCount);
                Transform tip = guide.GetChild(0);
                // The tip is identified by its sprite's name.
                Assert.Equal("13", tip.GetComponent<Image>().sprite.name);
                for (int i = 0; i < 21; i++)
                {
                    EngineLoop.Tick(1f);
                }
                // After 21 one-second ticks the tip's object is destroyed; Unity's overloaded
                // equality makes a destroyed Transform compare equal to null.
                Assert.True(tip == null);
                // The guide manager still records that single tip, with its type, after its view
                // is gone.
                Assert.Equal(GuideTipsType.LongPressCutDig, Assert.Single(GuideTipsManager.Self.GetAllTips()).TipType);
                Object.Destroy(model);
            }
        }
    }
}

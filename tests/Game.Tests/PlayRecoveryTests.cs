/*
 * Checks that play resumes normally after a death followed by loading a save from the death menu,
 * and that a survival duel finishes without raising exceptions. Each test runs inside a
 * StartedGame block, which is disposed when the block ends. The engine is advanced only by
 * explicit EngineLoop ticks, so the order of frames is fixed.
 */
using System.Collections.Generic;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;
using Cyrivan.PKSystemNs;
using Cyrivan.ScenarioNs;
using Cyrivan.UISystemNs;
using InControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.HomeJobsTests;

namespace Game.Tests
{
    // Play going on after what could stop it: a load from the death menu, a survival duel's HUD.
    public class PlayRecoveryTests
    {
        [Fact]
        public void AfterADeathAndALoadFromItsMenuEscOpensTheEscMenuAndEscAgainGoesBackToPlay()
        {
            using (new StartedGame())
            {
                StartedGame.SleepTillMorning();
                // The two short ticks give the death its frame, then give the death menu its own
                // frame.
                Assert.True(Commonder.Cmd.Self.Execute("KillActor 0"));
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                Transform ui = UIStateComm.Instance.uiRoot.transform;
                // The Save button leads to the archive panel, and that panel's Load button
                // restores the save made by SleepTillMorning.
                ui.Find("EscPanel/Save").GetComponent<Button>().onClick.Invoke();
                ui.Find("ArchiveUI/Load").GetComponent<Button>().onClick.Invoke();
                EngineLoop.Tick(0.1f);
                Tap(Key.Escape);
                Assert.Equal(UIStateMgr.StateType.EscPanel, UIStateMgr.Instance.currentState.type);
                Assert.True(ui.Find("EscPanel/Resume").gameObject.activeSelf);
                Tap(Key.Escape);
                Assert.Equal(UIStateMgr.StateType.Play, UIStateMgr.Instance.currentState.type);
                Assert.Equal(1f, Time.timeScale);
            }
        }

        [Fact]
        public void ASurvivalDuelRunsToItsEndWithNoException()
        {
            using (new StartedGame())
            {
                ScenarioModule.Self.LoadScenario(Scenes.Main);
                EngineLoop.Tick(0.1f);
                EngineLoop.Tick(0.1f);
                Actor emily = ActorMgr.Self.Get(4000001);
                Module<Ccc.PlotModule>.Self.SurvivalPk.Add(4000001, 30);
                PKSystem pk = Module<PKSystem>.Self;
                List<string> errors = new List<string>();
                // Only messages logged as exceptions are collected, so logged errors and warnings
                // do not fail the test.
                Application.LogCallback log = (text, stack, type) =>
                {
                    if (type == LogType.Exception)
                    {
                        errors.Add(text);
                    }
                };
                Application.logMessageReceived += log;
                pk.StartGame(emily);
                // Each tick is 0.1 s, with a cap of 900 ticks, or 90 s of game time. A duel that
                // never finishes still ends the loop and then fails the Victory check.
                for (int i = 0; i < 900 && pk.FinishType == PKFinishTypeEnum.None; i++)
                {
                    EngineLoop.Tick(0.1f);
                }
                Application.logMessageReceived -= log;
                Assert.Equal(PKFinishTypeEnum.Victory, pk.FinishType);
                Assert.Empty(errors);
            }
        }
    }
}

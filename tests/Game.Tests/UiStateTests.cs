using Ccc;
using Cyrivan;
using Cyrivan.GameFlagNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;
using Cyrivan.UISystemNs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using StateType = Cyrivan.UISystemNs.UIStateMgr.StateType;

namespace Game.Tests
{
    // J30: the UI root the start adds, its state machine and the screens it opens.
    public class UiStateTests
    {
        static Transform Screen(string name)
        {
            return UIStateComm.Instance.uiRoot.transform.Find(name);
        }

        [Fact]
        public void TheStartPlaysItsNewGameOverTheTitleWhichLeavingBringsBackAndItsNewGameButtonReachesTheHud()
        {
            using (new StartedGame())
            {
                UIStateMgr ui = UIStateMgr.Instance;
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.Play, ui.currentState.type);
                GameObject hud = Screen("PlayUI").gameObject;
                Assert.True(hud.activeSelf);
                Assert.Null(Screen("StartUI"));

                Module<GameMgr>.Self.ExitGaming();
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.Start, ui.currentState.type);
                Assert.True(hud == null);
                // Shown once the start scene is in; time stands still on the title.
                Assert.Equal(Scenes.Start, ScenarioModule.Self.CurrentScenarioName);
                GameObject title = Screen("StartUI").gameObject;
                Assert.True(title.activeSelf);
                Assert.True(TimeManager.Self.TimeStoped);
                Assert.Equal(SolutionType.UIBase, InputSolutionModule.Self.Current);

                title.transform.Find("NewGame").GetComponent<Button>().onClick.Invoke();
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.Play, ui.currentState.type);
                Assert.True(title == null);
                Assert.True(Screen("PlayUI").gameObject.activeSelf);
                Assert.False(TimeManager.Self.TimeStoped);
                Assert.Equal(Scenes.Main, ScenarioModule.Self.CurrentScenarioName);
            }
        }
    }
}

using Cyrivan;
using Cyrivan.InputSolutionNs;
using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;
using Cyrivan.TreasureRevealerNs;
using Cyrivan.UISystemNs;
using InControl;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using StateType = Cyrivan.UISystemNs.UIStateMgr.StateType;

namespace Game.Tests
{
    // J30: the UI states the game pushes, the screens they put up, and the way back to play.
    public class StateScreensTests
    {
        static Transform Screen(string name)
        {
            return UIStateComm.Instance.uiRoot.transform.Find(name);
        }

        static StateType Current
        {
            get { return UIStateMgr.Instance.currentState.type; }
        }

        static void Tap(Key key)
        {
            InputManager.SetKey(key, true);
            EngineLoop.Tick(0.02f);
            InputManager.SetKey(key, false);
            EngineLoop.Tick(0.02f);
        }

        [Fact]
        public void TheTreasureAndCaptureKeysOpenTheirStatesAndEscGivesPlayBack()
        {
            using (new StartedGame())
            {
                EngineLoop.Tick(0.02f);
                EngineLoop.Tick(0.02f);
                // The scene's treasure finder.
                GameObject revealer = new GameObject("TreasureRevealer");
                revealer.AddComponent<TreasureRevealer>();

                Tap(Key.R);
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.TreasureRevealer, Current);
                Transform screen = Screen("TreasureRevealerUI");
                Assert.NotNull(screen);
                Assert.Equal(SolutionType.Releaver, InputSolutionModule.Self.Current);
                Tap(Key.Escape);
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.Play, Current);
                Assert.True(screen == null);
                Assert.Equal(SolutionType.Gaming, InputSolutionModule.Self.Current);

                Tap(Key.F5);
                Assert.Equal(StateType.CamCapture, Current);
                Assert.Equal(SolutionType.CamCapture, InputSolutionModule.Self.Current);
                Tap(Key.Escape);
                EngineLoop.Tick(0.02f);
                Assert.Equal(StateType.Play, Current);
                Assert.Equal(SolutionType.Gaming, InputSolutionModule.Self.Current);
                Object.Destroy(revealer);
            }
        }
    }
}

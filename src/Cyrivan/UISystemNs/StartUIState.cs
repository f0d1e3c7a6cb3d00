/*
 * Runs the start screen as a UI state. EnterUI pushes a UI input solution, puts the start prefab
 * under the shared UI root and registers weatherPause with the weather module. Exit reverses each
 * of those steps. While the scenario module is still loading, the UI stays hidden. It is shown,
 * with background music, only when the load-end event fires.
 */
using StateNs.StackState;
using UnityEngine;
using Cyrivan;
using Cyrivan.AudioNs;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;
using Cyrivan.WeatherNs;
using Cyrivan.MessageSystem;
using Cyrivan.InputSolutionNs;

namespace Cyrivan.UISystemNs
{
    public class StartUIState : StateComponent
    {
        GameObject startUI;
        /// <summary>
        /// One instance lives as long as the state, so RemoveTurnOff in Exit gets the same object
        /// that AddTurnOff received.
        /// </summary>
        BoolTrue weatherPause = new BoolTrue();

        public override UIStateMgr.StateType type
        {
            get
            {
                return UIStateMgr.StateType.Start;
            }
        }

        protected override bool TimePauseInternal
        {
            get
            {
                return true;
            }
        }

        public void EnterUI()
        {
            Module<InputSolutionModule>.Self.Push(SolutionType.UIBase);
            
            startUI = GameUtils.AddChild(UIStateComm.Instance.UiRoot, "Prefabs/StartUI");
            // With stretched anchors, a zero sizeDelta makes the panel fill the UI root.
            startUI.transform.GetComponent<RectTransform>().sizeDelta = Vector2.zero;

            Module<WeatherModule>.Self.AddTurnOff(weatherPause);

            // If loading, the prefab stays hidden until EndLoadEventor fires. Otherwise it stays
            // visible, EnterStartScene is not hooked and no BGM is started here.
            if (Module<ScenarioModule>.Self.Loading)
            {
                startUI.gameObject.SetActive(false);
                Module<ScenarioModule>.Self.EndLoadEventor += EnterStartScene;
            }
        }

        void EnterStartScene(ScenarioModule.Arg arg)
        {
            Module<AudioModule>.Self.PlayBGM(AudioConfig.Bgm.Bgm012001);
            startUI.gameObject.SetActive(true);
        }

        public void Exit()
        {
            GameObject.Destroy(startUI);

            Module<WeatherModule>.Self.RemoveTurnOff(weatherPause);

            Module<InputSolutionModule>.Self.Pop();

            // Removing a handler that was never added does nothing, so Exit can run whether or not
            // loading was in progress.
            Module<ScenarioModule>.Self.EndLoadEventor -= EnterStartScene;
        }

		public override void OnEsc()
		{
			// The true argument includes inactive children, so the launch controller is found even
			// while the UI is hidden during loading.
			startUI.GetComponentInChildren<LaunchUICtr>(true).canEsc();
		}
    }
}

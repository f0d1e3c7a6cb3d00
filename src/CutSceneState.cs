/*
 * Cutscene state whose public toggles switch background music, the focus UI (through a
 * FocusUIToggle message) and cutscene input on or off. Enabling input pushes the cutscene input
 * solution and turns motion blur off; disabling pops it and restores blur, so every true call
 * needs one matching false call.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.UISystemNs;
using StateNs.StackState;
using Cyrivan.EventNs;
using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;
using Cyrivan.AudioNs;
using Cyrivan.InputSolutionNs;

public class CutSceneState : StateComponent
{
	/// <summary>
	/// The player's motion-blur setting, saved when input is enabled and written back when it is
	/// disabled.
	/// </summary>
	private bool blur;

    public override UIStateMgr.StateType type
	{
		get
		{
            return UIStateMgr.StateType.CutScene;
		}
	}

	public void BgmToggle(bool toggle)
	{
		if (toggle) {
			Module<AudioModule>.Self.ResumeBGM ();
		}
		else {
			Module<AudioModule>.Self.PauseBGM ();
		}
	}

	public void UIToggle(bool toggle)
	{
		if (toggle) {
            MessageManager.Instance.Dispatch("FocusUIToggle", new object[] { true, true, true }, DispatchType.IMME, 2f);
		}
		else {
            MessageManager.Instance.Dispatch("FocusUIToggle", new object[] { false, false, true }, DispatchType.IMME, 2f);
		}
	}

	public void CutSceneInputToggle(bool toggle)
	{
		if (toggle) {
			Module<InputSolutionModule>.Self.Push (Cyrivan.InputSolutionNs.SolutionType.CutScene);
            blur = (bool)Singleton<Cyrivan.OptionNs.OptionsMgr>.Instance.MotionBlur;
            Singleton<Cyrivan.OptionNs.OptionsMgr>.Instance.MotionBlur.SetValue(false);
		}
		else {
			Module<InputSolutionModule>.Self.Pop ();
            Singleton<Cyrivan.OptionNs.OptionsMgr>.Instance.MotionBlur.SetValue(blur);
		}
	}
}

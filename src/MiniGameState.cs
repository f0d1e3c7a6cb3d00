/*
 * Hosts a mini game's UI with time paused and the bubble and tips overlays on. EnterUI pushes the
 * base UI input solution, creates the mini game prefab and passes objs to the controller's
 * ShowGame. SetUIActive hides or shows the UI, and Exit destroys it and pops input. Esc calls the
 * mini game manager's Exit instead of popping the state directly.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.ModuleNs;
using Cyrivan.AudioNs;
using StateNs.StackState;
using Cyrivan.UISystemNs;
using Cyrivan.NminiGamesNs;
using Cyrivan.InputSolutionNs;

public class MiniGameState : StateComponent
{
    private GameObject display;

    private Cyrivan.UISystemNs.MiniGameUICtr miniGameUI;

    public override UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.MiniGame;
        }
    }

    public override bool focusUiBubbleEnable
    {
        get
        {
            return true;
        }
    }

    public override bool tipsEnable
    {
        get
        {
            return true;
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

        GameObject prefab = ResManager.Load("Prefabs/MiniGameUI") as GameObject;
        display = GameUtils.AddChild(Cyrivan.UISystemNs.UIStateComm.Instance.UiRoot, prefab);
        display.transform.GetComponent<RectTransform>().sizeDelta = Vector2.zero;

        miniGameUI = display.GetComponent<MiniGameUICtr>();
        // objs[0] is the MiniGameType and objs[1] the IMiniGame. A third bool is passed only when
        // it is present: three arguments use the three-parameter overload, two use the
        // two-parameter one.
        if (objs.Length > 2)
            miniGameUI.ShowGame((MiniGameType)objs[0], (IMiniGame)objs[1], (bool)objs[2]);
        else
            miniGameUI.ShowGame((MiniGameType)objs[0], (IMiniGame)objs[1]);
    }

    public void SetUIActive(bool active)
    {
        // display is assigned only in EnterUI, so this must run after EnterUI and before Exit.
        display.SetActive(active);
    }

    public void Exit()
    {
        GameObject.Destroy(display);

        Module<InputSolutionModule>.Self.Pop();
    }

	public override void OnEsc()
	{
		Module<MiniGameMgr>.Self.Exit();
	}
}

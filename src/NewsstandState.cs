/*
 * Shows the newsstand as a pausing UI state. NewsstandUI pushes the base UI input solution and
 * puts the newsstand prefab, stretched, under the UI root. Exit destroys it and pops input.
 */
using UnityEngine;
using StateNs.StackState;
using Cyrivan.UISystemNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.ModuleNs;
using Cyrivan;

public class NewsstandState : StateComponent
{
    private GameObject ui;

    public override UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.Newsstand;
        }
    }

    public override bool GamePause
    {
        get
        {
            return true;
        }
    }

    public void NewsstandUI()
    {
        Module<InputSolutionModule>.Self.Push(SolutionType.UIBase);

        GameObject prefab = ResManager.Load("Prefabs/Newsstand") as GameObject;
        ui = GameUtils.AddChild(Cyrivan.UISystemNs.UIStateComm.Instance.UiRoot, prefab);
        ui.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
    }

    public void Exit()
    {
        GameObject.Destroy(ui);

        Module<InputSolutionModule>.Self.Pop();
    }

	public override void OnEsc()
	{
		base.OnEsc();
		// After the base handling, escape always pops, with no check on the newsstand UI.
		Cyrivan.UISystemNs.UIStateMgr.Instance.PopState();
	}
}

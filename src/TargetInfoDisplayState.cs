/*
 * UI stack state for target info. EnterUI pushes the UIBase input solution and instantiates the
 * display, passing objs[0] as an int id and objs[1] as the UI type; Exit destroys it and pops the
 * input solution. Show only toggles the object's active state, and Esc does not pop the state here
 * but forwards to the display manager's Exit.
 */
using Cyrivan;
using Cyrivan.UISystemNs;
using UnityEngine;

public class TargetInfoDisplayState : StateNs.StackState.StateComponent {
    public override Cyrivan.UISystemNs.UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.TargetInfoDisplay;
        }
    }

    private GameObject display;

    public void EnterUI()
    {
        Cyrivan.ModuleNs.Module<Cyrivan.InputSolutionNs.InputSolutionModule>.Self.Push(Cyrivan.InputSolutionNs.SolutionType.UIBase);

        var GO = ResManager.Load("Prefabs/TargetInfoDisplayUI");

        display = Cyrivan.GameUtils.AddChild(UIStateComm.Instance.UiRoot, GO, false);
        (display.transform as RectTransform).sizeDelta = Vector2.zero;
        display.GetComponent<TargetInfoDisplayUITypeMgr>().Show((int)objs[0], (Cyrivan.TargetInfoDisplayUIAsset.UIType)objs[1]);
    }

    public void Show(bool show)
    {
        display.SetActive(show);
    }

    public void Exit()
    {
        Destroy(display);
        Cyrivan.ModuleNs.Module<Cyrivan.InputSolutionNs.InputSolutionModule>.Self.Pop();
    }

    public override void OnEsc()
    {
        display.GetComponent<TargetInfoDisplayUITypeMgr>().Exit();
    }
}

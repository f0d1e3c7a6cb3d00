/*
 * UI stack state that reports TimePauseInternal as true and shows the creation synthesis book.
 * EnterUI pushes the CreationBoardUI input solution and instantiates the book under the UI root
 * with the board id from objs[0]; Exit destroys it and pops that input solution, so the two calls
 * are paired. Esc pops the state.
 */
using Cyrivan;
using Cyrivan.UISystemNs;
using UnityEngine;

public class SynthesisBookForCreation : StateNs.StackState.StateComponent
{
    public override Cyrivan.UISystemNs.UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.SynthesisBookForCreation;
        }
    }

    protected override bool TimePauseInternal
    {
        get
        {
            return true;
        }
    }

    private GameObject bookUI;

    public void EnterUI()
    {
        Cyrivan.ModuleNs.Module<Cyrivan.InputSolutionNs.InputSolutionModule>.Self.Push(Cyrivan.InputSolutionNs.SolutionType.CreationBoardUI);

        var GO = ResManager.Load("Prefabs/SynthesisBookForCreation");

        bookUI = Cyrivan.GameUtils.AddChild(UIStateComm.Instance.UiRoot, GO, false);
        bookUI.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        bookUI.GetComponent<SynthesisBookForCreationUI>().SetBoardId((int)objs[0]);
    }

    public void Exit()
    {
        Destroy(bookUI);
        Cyrivan.ModuleNs.Module<Cyrivan.InputSolutionNs.InputSolutionModule>.Self.Pop();
    }

    public override void OnEsc()
    {
        base.OnEsc();

        UIStateMgr.Instance.PopState(false);
    }
}

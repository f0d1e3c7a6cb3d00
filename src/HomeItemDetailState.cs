/*
 * Home item detail state. EnterUI pushes the UI input solution and adds the HomeItemDetailUI
 * prefab with zero size delta. SetUIActive hides or shows the panel without destroying it. Exit
 * destroys the panel and pops the input, and Esc asks UIStateMgr to pop the state.
 */
using System;
using UnityEngine;
using Cyrivan;
using Cyrivan.UISystemNs;
using StateNs.StackState;
using Cyrivan.ModuleNs;
using Cyrivan.InputSolutionNs;

public class HomeItemDetailState : StateComponent 
{
    GameObject ui;

    public override UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.HomeItemDetail;
        }
    }

    public void EnterUI()
    {
        Module<InputSolutionModule>.Self.Push(Cyrivan.InputSolutionNs.SolutionType.UIBase);

        ui = GameUtils.AddChild(UIStateComm.Instance.UiRoot, "Prefabs/HomeItemDetailUI", false);
        (ui.transform as RectTransform).sizeDelta = Vector2.zero;
    }

    public void SetUIActive(bool active)
    {
        ui.SetActive(active);
    }

    public void Exit()
    {
        UnityEngine.Object.Destroy(ui);
        Module<InputSolutionModule>.Self.Pop();
    }

    public override void OnEsc()
    {
        UIStateMgr.Instance.PopState(false);
    }
}

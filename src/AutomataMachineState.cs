using UnityEngine;
using Cyrivan;
using StateNs.StackState;
using Cyrivan.UISystemNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.ModuleNs;

/// <summary>
/// An automata machine's menu (AutomataMgr.UseMachine opens it; the menu pulls the machine from
/// the "AutomataMachine" message). The game pauses while it is open.
/// </summary>
public class AutomataMachineState : StateComponent
{
    private GameObject menu;

    public override UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.AutomataMachine;
        }
    }

    public override bool GamePause
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// The input solution pushed here is popped in Exit.
    /// </summary>
    public void ShowMenu()
    {
        Module<InputSolutionModule>.Self.Push(SolutionType.AutomataMachine);
        menu = GameUtils.AddChild(UIStateComm.Instance.UiRoot, ResManager.Load("Prefabs/AutomataMachine"));
    }

    public void Exit()
    {
        Destroy(menu);
        Module<InputSolutionModule>.Self.Pop();
    }

    public override void OnEsc()
    {
        UIStateMgr.Instance.PopState();
    }
}

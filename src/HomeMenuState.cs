/*
 * Home menu state. Enter pushes the home-upgrade input solution and loads the HomeMenu prefab
 * through Resources.Load. Exit pops the input and destroys the menu, and Esc pops the state.
 */
using UnityEngine;
using StateNs.StackState;
using Cyrivan.UISystemNs;
using Cyrivan;
using Cyrivan.ModuleNs;
using Cyrivan.InputSolutionNs;

public class HomeMenuState : StateComponent
{
    GameObject obj;

    public override UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.HomeMenu;
        }
    }

    public void Enter()
    {
        Module<InputSolutionModule>.Self.Push(Cyrivan.InputSolutionNs.SolutionType.HomeUpgradeUI);
        // A repeated Enter reuses the existing menu object instead of adding another.
        if (obj == null)
        {
            obj = GameUtils.AddChild(UIStateComm.Instance.UiRoot, Resources.Load<GameObject>("Prefabs/HomeMenu"), false);
        }
    }

    public void Exit()
    {
        Module<InputSolutionModule>.Self.Pop();

        if(obj != null)
        {
            GameObject.Destroy(obj);
        }
    }

    public override void OnEsc()
    {
        UIStateMgr.Instance.PopState(false);
    }
}

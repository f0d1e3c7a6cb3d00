/*
 * Resource-point output panel state. EnterUI pushes the UI input solution, adds the
 * GameResPointOutputPanel prefab with zero size delta and initialises it with objs[0] as a
 * ResPoint. Exit destroys the panel and pops the input, and Esc is ignored while the panel is
 * open.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.UISystemNs;
using Cyrivan.GameResPointNs;
using StateNs.StackState;

public class GameResPointState : StateComponent
{
    GameObject display;

    public override UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.GameResPoint;
        }
    }

    public void EnterUI()
    {
        Cyrivan.ModuleNs.Module<Cyrivan.InputSolutionNs.InputSolutionModule>.Self.Push(Cyrivan.InputSolutionNs.SolutionType.UIBase);

        var gameResPointUI = ResManager.Load("Prefabs/GameResPointOutputPanel");
        display = GameUtils.AddChild(UIStateComm.Instance.UiRoot, gameResPointUI, false);
        (display.transform as RectTransform).sizeDelta = Vector2.zero;

        // as yields null rather than throwing when objs[0] is not a ResPoint.
        display.GetComponent<GameResPointOutputUI>().Init(objs[0] as ResPoint);
    }

    public void SetUIActive(bool active)
    {
        display.SetActive(active);
    }

    public void Exit()
    {
        GameObject.Destroy(display);
        Cyrivan.ModuleNs.Module<Cyrivan.InputSolutionNs.InputSolutionModule>.Self.Pop();
    }

    public override void OnEsc()
    {
    }
}

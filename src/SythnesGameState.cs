using UnityEngine;
using Cyrivan;
using StateNs.StackState;
using Cyrivan.UISystemNs;

/// <summary>
/// The smithing screen a bench opens ("SythnessGame"): the crafting page in its smithing mode,
/// which pulls what the bench left for it. Esc leaves it.
/// </summary>
public class SythnesGameState : StateComponent
{
    private GameObject screen;

    public override UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.SythnesGame;
        }
    }

    public void EnterUI()
    {
        screen = GameUtils.AddChild(UIStateComm.Instance.UiRoot, "Prefabs/SythnesGameUI");
    }

    public void Exit()
    {
        Destroy(screen);
    }

    public override void OnEsc()
    {
        UIStateMgr.Instance.PopState();
    }
}

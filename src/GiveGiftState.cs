/*
 * Gift-giving state that pauses time. GiveGiftUI spawns the GiveGiftUI prefab, sets objs[0] as a
 * callback taking an ItemObject and objs[1] as the cancel callback, then pushes the gift input
 * solution. Exit destroys the panel and pops the input. Esc runs the base handler, then goes to
 * the panel.
 */
using System;
using UnityEngine;
using Cyrivan;
using Cyrivan.UISystemNs;
using StateNs.StackState;
using Cyrivan.ModuleNs;
using Cyrivan.InputSolutionNs;

public class GiveGiftState : StateComponent
{
    private GameObject giveGift;
    GiveGiftUICtr UI;

    public override UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.GiveGift;
        }
    }

    protected override bool TimePauseInternal
    {
        get
        {
            return true;
        }
    }

    public void GiveGiftUI()
    {
        var giveGiftUI = ResManager.Load("Prefabs/GiveGiftUI");
        giveGift = GameUtils.AddChild(UIStateComm.Instance.UiRoot, giveGiftUI, false);

        UI = giveGift.GetComponent<GiveGiftUICtr>();
        UI.SetCallBack(objs[0] as Action<Cyrivan.ItemSystem.ItemObject>);
        UI.SetCancelCallBack(objs[1] as Action);

        Module<InputSolutionModule>.Self.Push(Cyrivan.InputSolutionNs.SolutionType.GiveGiftUI);
    }

    public void Exit()
    {
        UnityEngine.Object.Destroy(giveGift);
        Module<InputSolutionModule>.Self.Pop();
    }

    public override void OnEsc()
    {
        base.OnEsc();
        UI.Esc();
    }
}

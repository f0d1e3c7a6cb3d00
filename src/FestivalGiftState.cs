/*
 * Festival gift screen that pauses the game. EnterFestivalGiftUI pushes the UI input solution,
 * then hands objs[0] as GiftData and objs[1] as a callback to the spawned FestivalGiftUI. Exit
 * destroys the panel and pops the input, so the two calls must be paired.
 */
using System;
using UnityEngine;
using Cyrivan;
using Cyrivan.Festival;
using Cyrivan.UISystemNs;
using StateNs.StackState;
using Cyrivan.ModuleNs;
using Cyrivan.InputSolutionNs;

public class FestivalGiftState : StateComponent
{
    private GameObject festivalGiftUI;

    public override UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.FestivalGift;
        }
    }

    public override bool GamePause
    {
        get
        {
            return true;
        }
    }

    public void EnterFestivalGiftUI()
    {
        Module<InputSolutionModule>.Self.Push(Cyrivan.InputSolutionNs.SolutionType.UIBase);

        var giftStatus = ResManager.Load("Prefabs/FestivalGiftUI");
        festivalGiftUI = GameUtils.AddChild(UIStateComm.Instance.UiRoot, giftStatus, false);  
        festivalGiftUI.GetComponent<FestivalGiftUI>().SetData((GiftData)objs[0],(Action)objs[1]);
    }

    public void Exit()
	{
		UnityEngine.Object.Destroy (festivalGiftUI);
		Module<InputSolutionModule>.Self.Pop ();
	}
}

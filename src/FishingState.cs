/*
 * Fishing state that sets only its state type and turns on focus-UI bubbles; Esc defers to the
 * base handler.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.UISystemNs;
using StateNs.StackState;

public class FishingState : StateComponent
{
    GameObject fishui;

    public override UIStateMgr.StateType type
	{
		get
		{
			return UIStateMgr.StateType.MiniFishing;
		}
	}

    public override bool focusUiBubbleEnable
    {
        get
        {
            return true;
        }
    }
    public void FishingUI()
    {
    }

    public void Exit()
    {
    }

    public override void OnEsc()
    {
        base.OnEsc();
    }
}

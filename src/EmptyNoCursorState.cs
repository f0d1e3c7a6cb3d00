/*
 * Empty base state, also inherited by the dart and dancing states. It adds no UI and only turns on
 * tips and focus-UI bubbles.
 */
using UnityEngine;
using StateNs.StackState;
using Cyrivan;
using Cyrivan.UISystemNs;

public class EmptyNoCursorState : StateComponent
{
	public override UIStateMgr.StateType type
	{
		get
		{
			return UIStateMgr.StateType.EmptyNoCursor;
		}
	}

    public override bool tipsEnable
    {
        get
        {
            return true;
        }
    }

    public override bool focusUiBubbleEnable
    {
        get
        {
            return true;
        }
    }
}

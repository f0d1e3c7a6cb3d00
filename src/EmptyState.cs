/*
 * Empty state with no UI of its own that keeps tips, focus bubbles and engagement UI enabled.
 * Unlike the no-cursor empty state, it also stops time.
 */
using UnityEngine;
using StateNs.StackState;
using Cyrivan;
using Cyrivan.UISystemNs;

public class EmptyState : StateComponent
{
	public override UIStateMgr.StateType type
	{
		get
		{
			return UIStateMgr.StateType.Empty;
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

    protected override bool TimePauseInternal
    {
        get
        {
            return true;
        }
    }

    public override bool engagementUIEnable
    {
        get
        {
            return true;
        }
    }
}

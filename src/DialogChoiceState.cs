/*
 * Dialog-choice state that pauses time, makes the player invincible and keeps tips, focus bubbles
 * and engagement UI enabled while choices are shown. EnableUI forwards the flag to UIStateComm,
 * then pushes the dialog input solution on true or pops it on false, so calls must alternate true
 * then false.
 */
using UnityEngine;
using Cyrivan;
using StateNs.StackState;
using Cyrivan.MessageSystem;
using Cyrivan.UISystemNs;
using Cyrivan.ModuleNs;
using Cyrivan.InputSolutionNs;

public class DialogChoiceState : StateComponent
{
    public override UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.DialogChoice;
        }
    }

    public override bool PlayerInvincible
    {
        get { return true; }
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

    /// <summary>
    /// Time stops through the base class's TimePauseInternal hook; GamePause is not overridden
    /// here.
    /// </summary>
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

    public void EnableUI(bool enable)
    {
        UIStateComm.Instance.SetDialogChoiceEnable(enable);
        if (enable)
        {
            Module<InputSolutionModule>.Self.Push(Cyrivan.InputSolutionNs.SolutionType.Dialog);
        }
        else
        {
            Module<InputSolutionModule>.Self.Pop();
        }
    }
}

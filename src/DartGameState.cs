/*
 * Darts mini-game state on the no-cursor base. Show pushes the darts input solution and End pops
 * it, so the two must be called in matched pairs.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.UISystemNs;
using StateNs.StackState;
using Cyrivan.MiniDarts;
using Cyrivan.ModuleNs;
using Cyrivan.InputSolutionNs;

public class DartGameState : EmptyNoCursorState
{
    public override UIStateMgr.StateType type
	{
		get
		{
			return UIStateMgr.StateType.DartGameUI;
		}
	}

	public void Show()
	{
		Module<InputSolutionModule>.Self.Push (Cyrivan.InputSolutionNs.SolutionType.MiniDarts);
	}

	public void End()
	{
		Module<InputSolutionModule>.Self.Pop ();
	}
}

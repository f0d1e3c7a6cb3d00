/*
 * Dancing-game state built on the no-cursor state's flags. Show pushes the dancing-game input
 * solution and End pops it, so every Show needs one End to keep the input stack balanced.
 */
using UnityEngine;
using StateNs.StackState;
using Cyrivan;
using Cyrivan.UISystemNs;
using Cyrivan.Dancing;
using Cyrivan.ModuleNs;
using Cyrivan.InputSolutionNs;

public class DancingGameState : EmptyNoCursorState
{
	public override UIStateMgr.StateType type
	{
		get
		{
			return UIStateMgr.StateType.DancingGame;
		}
	}
   
    public void Show()
    {
        Module<InputSolutionModule>.Self.Push(Cyrivan.InputSolutionNs.SolutionType.DancingGame);
    }

    public void End()
    {
        Module<InputSolutionModule>.Self.Pop();
    }
}

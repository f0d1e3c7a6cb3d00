using UnityEngine;
using StateNs.StackState;
using Cyrivan;
using Cyrivan.UISystemNs;
using Cyrivan.GobangPlayer;
using Cyrivan.ModuleNs;
using Cyrivan.InputSolutionNs;

/// <summary>
/// Gobang state; Enter and Exit pair one input push and pop.
/// </summary>
public class GobangGameState : StateComponent
{
    public override UIStateMgr.StateType type
	{
		get
		{
            return UIStateMgr.StateType.GobangGame;
		}
	}

    public void Enter()
    {
        Module<InputSolutionModule>.Self.Push(Cyrivan.InputSolutionNs.SolutionType.GoBang);
    }

    public void Exit()
	{
        Module<InputSolutionModule>.Self.Pop();
	}

    /// <summary>
    /// Esc leaves the game, which takes this state down (the board, with its own way out, is not
    /// in the source).
    /// </summary>
    public override void OnEsc()
    {
        Module<Cyrivan.NminiGamesNs.MiniGameMgr>.Self.Exit();
    }
}

using Cyrivan.InputSolutionNs;
using Cyrivan.ModuleNs;
using Cyrivan.UISystemNs;

/// <summary>
/// The creation board in use ("CreationBoardUI", objs[0] the id of the board's site): the board's
/// input while it is up, game time paused; Esc leaves it. The source has no screen for it.
/// </summary>
public class CreationBoardState : StateNs.StackState.StateComponent
{
    public override UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.CreationBoard;
        }
    }

    protected override bool TimePauseInternal
    {
        get
        {
            return true;
        }
    }

    public void EnterUI()
    {
        Module<InputSolutionModule>.Self.Push(SolutionType.CreationBoardUI);
    }

    public void Exit()
    {
        Module<InputSolutionModule>.Self.Pop();
    }

    public override void OnEsc()
    {
        UIStateMgr.Instance.PopState();
    }
}

using StateNs.StackState;
using Cyrivan.ModuleNs;
using Cyrivan.UISystemNs;
using Cyrivan.InputSolutionNs;

/// <summary>
/// The talk menu of a villager (ShowCommunicateChoice): its choices, with the talk's own input
/// while it is on top.
/// </summary>
public class CommunicateState : StateComponent
{
    public override UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.CommunicateUI;
        }
    }

    public void EnterUI()
    {
        Module<InputSolutionModule>.Self.Push(SolutionType.CommunityUI);
    }

    public void Exit()
    {
        Module<InputSolutionModule>.Self.Pop();
    }
}

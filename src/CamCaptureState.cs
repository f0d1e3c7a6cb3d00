using StateNs.StackState;
using Cyrivan.UISystemNs;
using Cyrivan.ModuleNs;
using Cyrivan.InputSolutionNs;

/// <summary>
/// The phone camera's state (the capture key while playing): its own input while it is on top;
/// Esc gives play back.
/// </summary>
public class CamCaptureState : StateComponent
{
    public override UIStateMgr.StateType type
    {
        get
        {
            return UIStateMgr.StateType.CamCapture;
        }
    }

    public void Enter()
    {
        Module<InputSolutionModule>.Self.Push(SolutionType.CamCapture);
    }

    public void Exit()
    {
        Module<InputSolutionModule>.Self.Pop();
    }

    public override void OnEsc()
    {
        UIStateMgr.Instance.PopState(false);
    }
}

using Cyrivan.InputSolutionNs;

namespace Cyrivan.MiniGameNs
{
    // The balloon and dancing games read their own input; their modes take only Esc.
    public class BalloonGameInputSolution : UiSolution
    {
    }

    public class DacingGameSolutions : UiSolution
    {
    }
}

using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;

namespace Cyrivan.InputSolutionNs
{
    /// <summary>
    /// A mode whose screen or game reads its own input: only Esc is taken here, and handed to the
    /// current UI state.
    /// </summary>
    public class UiSolution : InputSolution
    {
        protected override void Update()
        {
            if (Module<PlayerActionModule>.Self.FixedActionSet.globalEsc.WasReleased)
            {
                MessageManager.Instance.Dispatch("EscState", null);
            }
        }
    }

    /// <summary>
    /// No input at all (a screen tweening in, a fade).
    /// </summary>
    public class EmptySolution : InputSolution
    {
    }
}

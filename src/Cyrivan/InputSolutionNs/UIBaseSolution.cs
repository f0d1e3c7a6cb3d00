using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;

namespace Cyrivan.InputSolutionNs
{
    /// <summary>
    /// The input of a plain screen: Esc closes it, the tab and page buttons turn its tabs and
    /// pages (+1 right, -1 left).
    /// </summary>
    public class UIBaseSolution : InputSolution
    {
        protected override void Update()
        {
            FixedActionSet actions = Module<PlayerActionModule>.Self.FixedActionSet;
            if (actions.globalEsc.WasReleased)
            {
                MessageManager.Instance.Dispatch("EscState", null);
            }

            Turn(actions.tabLeft, actions.tabRight, "UIBaseTab");
            Turn(actions.pageLeft, actions.pageRight, "UIBasePage");
            Turn(actions.lowerTabLeft, actions.lowerTabRight, "UIBaseLowerTab");
        }

        private static void Turn(InControl.PlayerAction left, InControl.PlayerAction right, string message)
        {
            if (left.WasPressed)
            {
                MessageManager.Instance.Dispatch(message, new object[] { -1 });
            }

            if (right.WasPressed)
            {
                MessageManager.Instance.Dispatch(message, new object[] { 1 });
            }
        }
    }
}

using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;

namespace Cyrivan.InputSolutionNs
{
    /// <summary>
    /// A reward shown: confirm or Esc closes it.
    /// </summary>
    public class RewardTipsSolution : InputSolution
    {
        protected override void Update()
        {
            FixedActionSet actions = Module<PlayerActionModule>.Self.FixedActionSet;
            if (actions.primaryConfirm.WasReleased || actions.globalEsc.WasReleased)
            {
                MessageManager.Instance.Dispatch("RewardUIClose", null);
            }
        }
    }

    /// <summary>
    /// A cut scene: Esc skips it.
    /// </summary>
    public class CutSceneSolution : InputSolution
    {
        protected override void Update()
        {
            if (Module<PlayerActionModule>.Self.FixedActionSet.globalEsc.WasReleased)
            {
                Singleton<CutScene.CutSceneMngr>.Instance.Skip();
            }
        }
    }
}

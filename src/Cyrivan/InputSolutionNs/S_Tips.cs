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
                MessageManager.Instance.Dispatch("OnCutSceneSkip", null);
            }
        }
    }

    /// <summary>
    /// Sitting: moving, jumping or interacting stands the player up and leaves the mode.
    /// </summary>
    public class SitSolution : InputSolution
    {
        protected override void Update()
        {
            PlayerActionModule input = Module<PlayerActionModule>.Self;
            InControl.PlayerTwoAxisAction stick = input.FixedActionSet.leftStick;
            if (stick.X != 0f || stick.Y != 0f || input.WasAcionPressed(ActionType.ActionJump) || input.WasAcionPressed(ActionType.ActionInteract))
            {
                if (Module<Player>.Self.StandUp())
                {
                    Module<InputSolutionModule>.Self.Pop();
                }
            }
        }
    }
}

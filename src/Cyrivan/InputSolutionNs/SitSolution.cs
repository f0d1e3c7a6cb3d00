using Cyrivan.ModuleNs;

namespace Cyrivan.InputSolutionNs
{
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

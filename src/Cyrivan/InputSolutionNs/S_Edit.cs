using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;

namespace Cyrivan.InputSolutionNs
{
    /// <summary>
    /// The character editor: the stick's x turns the model, confirm takes the look, the interact
    /// key rolls a random one, the shortcut key resets it and Esc leaves.
    /// </summary>
    public class PlayerEditUISolution : InputSolution
    {
        protected override void Update()
        {
            PlayerActionModule input = Module<PlayerActionModule>.Self;
            FixedActionSet actions = input.FixedActionSet;
            if (actions.leftStick.X != 0f)
            {
                MessageManager.Instance.Dispatch("UIOtherPlayerEditUIRotateActor", new object[] { actions.leftStick.X });
            }

            if (input.WasAcionPressed(ActionType.ActionInteract))
            {
                MessageManager.Instance.Dispatch("UIOtherPlayerEditUIRandom", null);
            }

            if (input.WasAcionPressed(ActionType.ActionShortItem))
            {
                MessageManager.Instance.Dispatch("PlayerEditUIReset", null);
            }

            if (actions.primaryConfirm.WasReleased)
            {
                MessageManager.Instance.Dispatch("PlayerEditUIConfirm", null);
            }

            if (actions.globalEsc.WasReleased)
            {
                MessageManager.Instance.Dispatch("PlayerEditUIExit", null);
            }
        }
    }

    /// <summary>
    /// An automata machine's menu: a plain screen's input, and confirm starts the machine, the
    /// interact key stops it, the shortcut key fills its fuel.
    /// </summary>
    public class AutomataMachineSolution : UIBaseSolution
    {
        protected override void Update()
        {
            base.Update();
            PlayerActionModule input = Module<PlayerActionModule>.Self;
            if (input.FixedActionSet.primaryConfirm.WasReleased)
            {
                MessageManager.Instance.Dispatch("Automata_Confirm", null);
            }

            if (input.WasAcionPressed(ActionType.ActionInteract))
            {
                MessageManager.Instance.Dispatch("Automata_Stop", null);
            }

            if (input.WasAcionPressed(ActionType.ActionShortItem))
            {
                MessageManager.Instance.Dispatch("Automata_AddFuel", null);
            }
        }
    }
}

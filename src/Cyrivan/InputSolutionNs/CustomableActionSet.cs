/*
 * Builds one InControl action per ActionType value and keeps them in an array indexed by that
 * value. Pressed, released and rebinding queries are answered by looking the action up there. The
 * static factory is the only way to get an instance: it runs the private constructor, which
 * creates every action, and then adds the default keyboard, mouse and controller bindings. Each
 * action is named after its ActionType value, so renaming an enum value changes the action's name.
 */
using InControl;

namespace Cyrivan.InputSolutionNs
{
    /// <summary>
    /// The gameplay actions the player may rebind, one per ActionType, saved as text.
    /// </summary>
    public class CustomableActionSet : PlayerActionSet
    {
        /// <summary>
        /// Sized to ActionType.Max, so every value below Max has a slot; passing Max or beyond to
        /// Action throws.
        /// </summary>
        private readonly PlayerAction[] actions = new PlayerAction[(int)ActionType.Max];

        private CustomableActionSet()
        {
            // Walks every integer from 0 to Max-1, so each array slot gets an action named by that
            // value's ToString.
            for (ActionType type = 0; type < ActionType.Max; type++)
            {
                actions[(int)type] = CreatePlayerAction(type.ToString());
            }
        }

        public static CustomableActionSet CreateWithDefaultBindings()
        {
            CustomableActionSet set = new CustomableActionSet();
            set.Action(ActionType.ActionAttack).AddDefaultBinding(Mouse.LeftButton);
            set.Action(ActionType.ActionRoll).AddDefaultBinding(Key.LeftControl);
            set.Action(ActionType.ActionInteract).AddDefaultBinding(Key.F);
            set.Action(ActionType.ActionJump).AddDefaultBinding(Key.Space);
            set.Action(ActionType.ActionFastRun).AddDefaultBinding(Key.LeftShift);
            set.Action(ActionType.ActionToggleWalkRun).AddDefaultBinding(Key.LeftAlt);
            set.Action(ActionType.ActionRevealTreasure).AddDefaultBinding(Key.R);
            set.Action(ActionType.ActionLockEnemy).AddDefaultBinding(Mouse.MiddleButton);
            set.Action(ActionType.ActionLockSwitch).AddDefaultBinding(Key.Tab);
            set.Action(ActionType.ActionRotateObj).AddDefaultBinding(Key.T);
            set.Action(ActionType.ActionPkg).AddDefaultBinding(Key.B);
            set.Action(ActionType.ActionMap).AddDefaultBinding(Key.M);
            set.Action(ActionType.ActionCharacter).AddDefaultBinding(Key.P);
            set.Action(ActionType.ActionFavor).AddDefaultBinding(Key.O);
            set.Action(ActionType.ActionCompound).AddDefaultBinding(Key.K);
            set.Action(ActionType.ActionMission).AddDefaultBinding(Key.J);
            set.Action(ActionType.ActionCalender).AddDefaultBinding(Key.L);
            set.Action(ActionType.ActionShortItem).AddDefaultBinding(Mouse.RightButton);
            set.Action(ActionType.ActionToggleAutoMove).AddDefaultBinding(Key.V);
            set.Action(ActionType.CamCapture).AddDefaultBinding(Key.F5);
            // Controller bindings come after the keyboard and mouse ones, and only attack, roll
            // and interact get one, so ActionAttack answers to both the left mouse button and
            // Action3.
            set.Action(ActionType.ActionAttack).AddDefaultBinding(InputControlType.Action3);
            set.Action(ActionType.ActionRoll).AddDefaultBinding(InputControlType.LeftBumper);
            set.Action(ActionType.ActionInteract).AddDefaultBinding(InputControlType.Action1);
            return set;
        }

        private PlayerAction Action(ActionType type)
        {
            return actions[(int)type];
        }

        public bool IsAcionPressed(ActionType type)
        {
            // IsPressed holds while the input is down; WasPressed and WasReleased below are true
            // only on the frame the state changes.
            return Action(type).IsPressed;
        }

        public bool WasAcionPressed(ActionType type)
        {
            return Action(type).WasPressed;
        }

        public bool WasActionReleased(ActionType type)
        {
            return Action(type).WasReleased;
        }

        /// <summary>
        /// The next key or mouse button pressed becomes the action's binding.
        /// </summary>
        public void ListenBinding(ActionType type)
        {
            Action(type).ListenForBinding();
        }

        public bool IsListeningForBinding(ActionType type)
        {
            return Action(type).IsListeningForBinding;
        }

        /// <summary>
        /// The name of the action's first key or mouse binding ("" when it has none).
        /// </summary>
        public string GetMouseKeyboardButtonName(ActionType type)
        {
            // Bindings are checked in list order and controller bindings are skipped, so when both
            // a key and a mouse button are bound, whichever was added first gives the name.
            foreach (BindingSource binding in Action(type).Bindings)
            {
                if (binding is KeyBindingSource || binding is MouseBindingSource)
                {
                    return binding.Name;
                }
            }
            return "";
        }
    }
}

/*
 * Holds the menu, dialogue and movement actions as public fields. A private constructor creates
 * them, and the static factory, the only way to build one, gives them default bindings. The four
 * move actions feed leftStick, so keyboard WASD and the controller's left stick drive the same
 * two-axis value. Nothing in this class changes the bindings after the factory returns.
 */
using InControl;

namespace Cyrivan.InputSolutionNs
{
    /// <summary>
    /// The actions the player cannot rebind: menus, dialogue, the move stick, tabs and pages.
    /// </summary>
    public class FixedActionSet : PlayerActionSet
    {
        public PlayerAction globalEsc;
        public PlayerAction primaryConfirm;
        public PlayerAction dialogSkip;
        public PlayerAction tabLeft;
        public PlayerAction tabRight;
        public PlayerAction pageLeft;
        public PlayerAction pageRight;
        public PlayerAction lowerTabLeft;
        public PlayerAction lowerTabRight;
        public PlayerAction moveLeft;
        public PlayerAction moveRight;
        public PlayerAction moveDown;
        public PlayerAction moveUp;
        public PlayerTwoAxisAction leftStick;

        private FixedActionSet()
        {
            globalEsc = CreatePlayerAction("GlobalEsc");
            primaryConfirm = CreatePlayerAction("PrimaryConfirm");
            dialogSkip = CreatePlayerAction("DialogSkip");
            tabLeft = CreatePlayerAction("TabLeft");
            tabRight = CreatePlayerAction("TabRight");
            pageLeft = CreatePlayerAction("PageLeft");
            pageRight = CreatePlayerAction("PageRight");
            lowerTabLeft = CreatePlayerAction("LowerTabLeft");
            lowerTabRight = CreatePlayerAction("LowerTabRight");
            moveLeft = CreatePlayerAction("MoveLeft");
            moveRight = CreatePlayerAction("MoveRight");
            moveDown = CreatePlayerAction("MoveDown");
            moveUp = CreatePlayerAction("MoveUp");
            // Must come after the four move actions are created, since it takes them; the argument
            // order is negative X, positive X, negative Y, positive Y.
            leftStick = CreateTwoAxisPlayerAction(moveLeft, moveRight, moveDown, moveUp);
        }

        public static FixedActionSet CreateWithDefaultBindings()
        {
            FixedActionSet set = new FixedActionSet();
            // Escape and the controller's Action2 both trigger globalEsc; primaryConfirm below
            // answers to Return, the left mouse button and Action1.
            set.globalEsc.AddDefaultBinding(Key.Escape);
            set.globalEsc.AddDefaultBinding(InputControlType.Action2);
            set.primaryConfirm.AddDefaultBinding(Key.Return);
            set.primaryConfirm.AddDefaultBinding(Mouse.LeftButton);
            set.primaryConfirm.AddDefaultBinding(InputControlType.Action1);
            set.dialogSkip.AddDefaultBinding(Key.Space);
            // The tab, page and lower tab actions get keyboard bindings only.
            set.tabLeft.AddDefaultBinding(Key.Q);
            set.tabRight.AddDefaultBinding(Key.E);
            set.pageLeft.AddDefaultBinding(Key.Z);
            set.pageRight.AddDefaultBinding(Key.C);
            set.lowerTabLeft.AddDefaultBinding(Key.Key1);
            set.lowerTabRight.AddDefaultBinding(Key.Key3);
            // WASD and the matching left-stick directions are bound to the same move actions, so
            // leftStick reads either device.
            set.moveLeft.AddDefaultBinding(Key.A);
            set.moveRight.AddDefaultBinding(Key.D);
            set.moveDown.AddDefaultBinding(Key.S);
            set.moveUp.AddDefaultBinding(Key.W);
            set.moveLeft.AddDefaultBinding(InputControlType.LeftStickLeft);
            set.moveRight.AddDefaultBinding(InputControlType.LeftStickRight);
            set.moveDown.AddDefaultBinding(InputControlType.LeftStickDown);
            set.moveUp.AddDefaultBinding(InputControlType.LeftStickUp);
            return set;
        }
    }
}

// Stand-in for InControl's InputManager, InputDevice and InputControl: no device is attached, so
// the active device is the null device, whose sticks rest at 0 and whose buttons are up.
namespace InControl
{
    public static class InputManager
    {
        private static bool enabled = true;

        public static bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        public static InputDevice ActiveDevice
        {
            get { return InputDevice.Null; }
        }
    }

    public class InputDevice
    {
        public static readonly InputDevice Null = new InputDevice();

        public float LeftStickX { get { return 0f; } }
        public float LeftStickY { get { return 0f; } }
        public InputControl Action1 { get { return InputControl.Null; } }
        public InputControl Action2 { get { return InputControl.Null; } }
    }

    public class InputControl
    {
        public static readonly InputControl Null = new InputControl();

        public bool IsPressed { get { return false; } }
        public bool WasPressed { get { return false; } }
    }

    /// <summary>
    /// A source an action is bound to (a key, a button), named by the game's listener interface.
    /// </summary>
    public abstract partial class BindingSource
    {
    }

    /// <summary>
    /// Options for listening for a new binding, named by the game's listener interface.
    /// </summary>
    public class BindingListenOptions
    {
    }
}

// Stand-in for InControl's InputManager, InputDevice and InputControl: no device is attached, so
// the active device is the null device, whose buttons are up. Keys and mouse buttons are put down
// and up by SetKey/SetMouse, its left stick is moved by SetLeftStick (the stand-in's own entries
// for a host or a test, between two frames); the player actions bound to keys read them, and the
// device's Direction (its left stick) counts a side as pressed past 0.5, as InControl's does.
using System.Collections.Generic;
using UnityEngine;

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

        // By key or button: down or not, and the frame count when it last changed.
        private static readonly Dictionary<string, KeyValuePair<bool, int>> states = new Dictionary<string, KeyValuePair<bool, int>>();

        internal static Vector2 leftStick;

        public static void SetLeftStick(Vector2 value)
        {
            leftStick = value;
            Set("Direction.Up", value.y > 0.5f);
            Set("Direction.Down", value.y < -0.5f);
            Set("Direction.Left", value.x < -0.5f);
            Set("Direction.Right", value.x > 0.5f);
        }

        public static void SetKey(Key key, bool down)
        {
            Set("Key." + key, down);
        }

        public static void SetMouse(Mouse button, bool down)
        {
            Set("Mouse." + button, down);
        }

        private static void Set(string id, bool down)
        {
            if (IsDown(id) != down)
            {
                states[id] = new KeyValuePair<bool, int>(down, Time.frameCount);
            }
        }

        internal static bool IsDown(string id)
        {
            KeyValuePair<bool, int> state;
            return states.TryGetValue(id, out state) && state.Key;
        }

        /// <summary>
        /// Went down (or up) just before the frame now running.
        /// </summary>
        internal static bool Changed(string id, bool down)
        {
            KeyValuePair<bool, int> state;
            return states.TryGetValue(id, out state) && state.Key == down && state.Value == Time.frameCount - 1;
        }
    }

    public class InputDevice
    {
        public static readonly InputDevice Null = new InputDevice();

        public readonly TwoAxisInputControl Direction = new TwoAxisInputControl("Direction");

        public float LeftStickX { get { return InputManager.leftStick.x; } }
        public float LeftStickY { get { return InputManager.leftStick.y; } }
        public InputControl Action1 { get { return InputControl.Null; } }
        public InputControl Action2 { get { return InputControl.Null; } }
    }

    public class InputControl
    {
        public static readonly InputControl Null = new InputControl(null);

        readonly string id;

        internal InputControl(string id)
        {
            this.id = id;
        }

        public bool IsPressed { get { return id != null && InputManager.IsDown(id); } }
        public bool WasPressed { get { return id != null && InputManager.Changed(id, true); } }
    }

    public class TwoAxisInputControl
    {
        public readonly InputControl Up, Down, Left, Right;

        internal TwoAxisInputControl(string id)
        {
            Up = new InputControl(id + ".Up");
            Down = new InputControl(id + ".Down");
            Left = new InputControl(id + ".Left");
            Right = new InputControl(id + ".Right");
        }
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

// Stand-in for InControl's InputManager, InputDevice and InputControl: one device stands for the
// attached gamepad, whose controls are let go until set. Keys and mouse buttons are put down and
// up by SetKey/SetMouse, the gamepad's buttons by SetButton and its left stick by SetLeftStick (the
// stand-in's own entries for a host or a test, between two frames; keys and mouse buttons reach
// UnityEngine's Input too, which InControl reads them from); the player actions bound to
// them read them, and a stick side (as the device's Direction) counts as pressed past 0.5, as
// InControl's does. Each frame InControlManager updates the action sets, which may be listening for
// a new binding.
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

        private static readonly List<PlayerActionSet> playerActionSets = new List<PlayerActionSet>();

        public static void SetLeftStick(Vector2 value)
        {
            leftStick = value;
            Set("LeftStickUp", value.y > 0.5f);
            Set("LeftStickDown", value.y < -0.5f);
            Set("LeftStickLeft", value.x < -0.5f);
            Set("LeftStickRight", value.x > 0.5f);
        }

        public static void SetButton(InputControlType button, bool down)
        {
            Set(button.ToString(), down);
        }

        public static void SetKey(Key key, bool down)
        {
            Set("Key." + key, down);
            KeyCode code;
            if (System.Enum.TryParse(key.ToString().Replace("Key", "Alpha"), out code))
            {
                Input.SetKey(code, down);
            }
        }

        public static void SetMouse(Mouse button, bool down)
        {
            Set("Mouse." + button, down);
            if (button >= Mouse.LeftButton && button <= Mouse.MiddleButton)
            {
                Input.SetKey(KeyCode.Mouse0 + (button - Mouse.LeftButton), down);
            }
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
        /// A stick side's push (0 to 1), else 1 while down.
        /// </summary>
        internal static float Value(string id)
        {
            switch (id)
            {
                case "LeftStickUp": return Mathf.Max(0f, leftStick.y);
                case "LeftStickDown": return Mathf.Max(0f, -leftStick.y);
                case "LeftStickLeft": return Mathf.Max(0f, -leftStick.x);
                case "LeftStickRight": return Mathf.Max(0f, leftStick.x);
                default: return IsDown(id) ? 1f : 0f;
            }
        }

        internal static void AttachPlayerActionSet(PlayerActionSet set)
        {
            playerActionSets.Add(set);
        }

        internal static void DetachPlayerActionSet(PlayerActionSet set)
        {
            playerActionSets.Remove(set);
        }

        internal static void UpdateInternal()
        {
            foreach (PlayerActionSet set in playerActionSets.ToArray())
            {
                set.Update();
            }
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

        public readonly TwoAxisInputControl Direction = new TwoAxisInputControl();

        public float LeftStickX { get { return InputManager.leftStick.x; } }
        public float LeftStickY { get { return InputManager.leftStick.y; } }
        public InputControl Action1 { get { return new InputControl("Action1"); } }
        public InputControl Action2 { get { return new InputControl("Action2"); } }
    }

    /// <summary>
    /// The gamepad controls the game binds or presses.
    /// </summary>
    public enum InputControlType
    {
        LeftStickUp,
        LeftStickDown,
        LeftStickLeft,
        LeftStickRight,
        Action1,
        Action2,
        Action3,
        LeftBumper,
    }

    public class InputControl
    {
        readonly string id;

        internal InputControl(string id)
        {
            this.id = id;
        }

        public bool IsPressed { get { return InputManager.IsDown(id); } }
        public bool WasPressed { get { return InputManager.Changed(id, true); } }
    }

    public class TwoAxisInputControl
    {
        public readonly InputControl Up, Down, Left, Right;

        internal TwoAxisInputControl()
        {
            Up = new InputControl("LeftStickUp");
            Down = new InputControl("LeftStickDown");
            Left = new InputControl("LeftStickLeft");
            Right = new InputControl("LeftStickRight");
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

// Stand-in for Unity's legacy input (Input, KeyCode): there is no keyboard, mouse or pad, so no
// button is down and axes rest at 0; a key or mouse button (Mouse0..2) is down only while a test or
// the InControl stand-in holds it with SetKey (not Unity API: called between two frames, GetKeyDown
// answers true in the next frame alone), and an axis (the mouse's move, "mouse x") reads what a
// test holds it at with SetAxis (not Unity API).
// The host hands typed lines to the game's debug console instead.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282,
        F5 = 286,
        LeftShift = 304,
        LeftControl = 306,
        LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Input
    {
        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static bool anyKey
        {
            get { return keys.Values.Any(state => state.Key); }
        }

        // By key: down or not, and the frame count when it last changed.
        private static readonly Dictionary<KeyCode, KeyValuePair<bool, int>> keys = new Dictionary<KeyCode, KeyValuePair<bool, int>>();

        public static void SetKey(KeyCode key, bool down)
        {
            if (GetKey(key) != down)
            {
                keys[key] = new KeyValuePair<bool, int>(down, Time.frameCount);
            }
        }

        public static bool GetKey(KeyCode key)
        {
            KeyValuePair<bool, int> state;
            return keys.TryGetValue(key, out state) && state.Key;
        }

        public static bool GetKeyDown(KeyCode key) { return Changed(key, true); }
        public static bool GetKeyUp(KeyCode key) { return Changed(key, false); }

        private static bool Changed(KeyCode key, bool down)
        {
            KeyValuePair<bool, int> state;
            return keys.TryGetValue(key, out state) && state.Key == down && state.Value == Time.frameCount - 1;
        }
        public static bool GetButton(string buttonName) { return false; }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        // By axis name, in lower case.
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName.ToLowerInvariant()] = value;
        }

        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

        public static float GetAxisRaw(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName.ToLowerInvariant(), out value) ? value : 0f;
        }
    }
}

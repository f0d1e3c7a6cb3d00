// Stand-in for Unity's legacy input (Input, KeyCode): there is no keyboard, mouse or pad, so no
// button is down and axes rest at 0; a key is down only while a test holds it with SetKey (not
// Unity API: called between two frames, GetKeyDown answers true in the next frame alone), and an
// axis (the mouse's move, "mouse x") reads what a test holds it at with SetAxis (not Unity API).
// The host hands typed lines to the game's debug console instead.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        Space = 32,
        E = 101,
        F = 102,
        I = 105,
        L = 108,
        M = 109,
        Q = 113,
        F5 = 286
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
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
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

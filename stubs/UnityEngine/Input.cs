// Stand-in for Unity's legacy input (Input, KeyCode): there is no keyboard, mouse or pad, so no
// key or button is ever down and axes rest at 0. The host hands typed lines to the game's debug
// console instead.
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
            get { return false; }
        }

        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetButton(string buttonName) { return false; }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static float GetAxis(string axisName) { return 0f; }
        public static float GetAxisRaw(string axisName) { return 0f; }
    }
}

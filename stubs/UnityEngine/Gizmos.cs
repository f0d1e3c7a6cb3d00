// Stand-in for Unity's editor drawing and immediate-mode GUI (Gizmos, GUILayout, GUISkin): keeps
// the colour and matrix set on it and draws nothing. GUILayout keeps the texts of the labels and
// boxes the last OnGUI pass drew (Texts); its buttons are clicked only through Click (the
// stand-in's own entry for a test), which holds for the next pass; toggles are never clicked; its
// text fields hand back the text given.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;

        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class GUISkin : ScriptableObject
    {
    }

    public static class GUILayout
    {
        public static readonly List<string> Texts = new List<string>();
        static readonly List<string> s_Clicks = new List<string>();
        static readonly List<string> s_PassClicks = new List<string>();

        public static void Click(string text)
        {
            s_Clicks.Add(text);
        }

        internal static void BeginPass()
        {
            Texts.Clear();
            s_PassClicks.AddRange(s_Clicks);
            s_Clicks.Clear();
        }

        internal static void EndPass()
        {
            s_PassClicks.Clear();
        }

        public static void Label(string text) { Texts.Add(text); }
        public static void Box(string text) { Texts.Add(text); }
        public static bool Button(string text) { return s_PassClicks.Remove(text); }
        public static bool Toggle(bool value, string text) { return value; }
        public static string TextField(string text) { return text; }
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static void BeginVertical() { }
        public static void EndVertical() { }
    }
}

// Stand-in for Unity's editor drawing and immediate-mode GUI (Gizmos, GUILayout, GUISkin): keeps
// the colour and matrix set on it and draws nothing. GUILayout's buttons and toggles are never
// clicked; its text fields hand back the text given.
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
        public static void Label(string text) { }
        public static void Box(string text) { }
        public static bool Button(string text) { return false; }
        public static bool Toggle(bool value, string text) { return value; }
        public static string TextField(string text) { return text; }
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static void BeginVertical() { }
        public static void EndVertical() { }
    }
}

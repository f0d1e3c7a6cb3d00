// Stand-in for Unity's immediate-mode GUI drawing: nothing is drawn.
namespace UnityEngine
{
    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }
}

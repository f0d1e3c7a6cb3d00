// Stand-in for Unity's UnityEngine.UI.Text: keeps its text; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public string text = "";
    }
}

// Stand-in for TextMesh Pro's TMPro.TextMeshProUGUI: keeps its text and colour; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text = "";
    }
}

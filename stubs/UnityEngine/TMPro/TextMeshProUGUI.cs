// Stand-in for TextMesh Pro's TMPro.TextMeshProUGUI: keeps its text and colour; nothing is drawn,
// so the text is laid out on one page.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text = "";
        public int pageToDisplay = 1;
        public readonly TMP_TextInfo textInfo = new TMP_TextInfo();
    }
}

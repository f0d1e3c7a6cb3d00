// Stand-in for Unity's UnityEngine.UI.ScrollRect: keeps its content and scrollbar; nothing
// scrolls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public Scrollbar verticalScrollbar;
    }
}

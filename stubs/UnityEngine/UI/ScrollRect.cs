// Stand-in for Unity's UnityEngine.UI.ScrollRect: keeps its scrollbar; nothing scrolls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public Scrollbar verticalScrollbar;
    }
}

// Stand-in for Unity's UnityEngine.UI.LayoutElement: keeps its preferred size.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        public float preferredWidth = -1f;
        public float preferredHeight = -1f;
    }
}

// Stand-in for Unity's UnityEngine.UI.LayoutGroup: keeps its padding; nothing is laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();

        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }
    }
}

// Stand-in for Unity's UnityEngine.UI.Graphic: the base of the UI's visible elements, keeping
// colour and material; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }
}

// Stand-in for Unity's UnityEngine.UI.Graphic: the base of the UI's visible elements, keeping
// colour and material; nothing is drawn. As in Unity, its object gets a RectTransform.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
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

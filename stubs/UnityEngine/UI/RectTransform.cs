// Stand-in for Unity's RectTransform, Canvas and CanvasGroup (the UI module in UnityEngine):
// plain objects that keep what is set on them; nothing is laid out or drawn. A RectTransform's
// rect follows its sizeDelta and pivot.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Rect rect
        {
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }
    }

    public class RectOffset
    {
        public int left;
        public int right;
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}

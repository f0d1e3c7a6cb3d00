using UnityEngine;
using UnityEngine.EventSystems;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// An entry of a scrolled list: selected, it scrolls the list's content (up or down, the
    /// least) so that the whole entry shows in the view.
    /// </summary>
    public class AutoScrollToSelect : MonoBehaviour, ISelectHandler
    {
        public RectTransform content;
        public RectTransform viewPos;

        public void OnSelect(BaseEventData eventData)
        {
            RectTransform self = (RectTransform)transform;
            // Distances down from the content's top edge; the content's y is how far it is
            // scrolled.
            float top = -self.localPosition.y - self.rect.height * (1f - self.pivot.y);
            float bottom = top + self.rect.height;
            float offset = content.anchoredPosition.y;
            if (top < offset)
            {
                offset = top;
            }
            else if (bottom > offset + viewPos.rect.height)
            {
                offset = bottom - viewPos.rect.height;
            }
            content.anchoredPosition = new Vector2(content.anchoredPosition.x, offset);
        }
    }
}

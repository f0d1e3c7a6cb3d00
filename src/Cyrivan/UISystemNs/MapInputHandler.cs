/*
 * Forwards the EventSystem's begin-drag, drag and scroll events on this object to assignable
 * delegates. Most pass this GameObject; onScrollValue receives the scroll amount instead.
 */
namespace Cyrivan.UISystemNs
{
    using Cyrivan;
    using Cyrivan.EventNs;
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class MapInputHandler : MonoBehaviour, IBeginDragHandler, IEventSystemHandler, IDragHandler, IScrollHandler
    {
        public VoidDelegate onDragBegin;
        public VoidDelegate onDrag;
        public VoidDelegate onScroll;
        public OnFloatValueChange onScrollValue;

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (this.onDragBegin != null)
            {
                this.onDragBegin(base.gameObject);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (this.onDrag != null)
            {
                this.onDrag(base.gameObject);
            }
        }

        /// <summary>
        /// Reports the vertical wheel delta to onScrollValue before raising onScroll. Either
        /// delegate may be unset.
        /// </summary>
        public void OnScroll(PointerEventData eventData)
        {
            if (this.onScrollValue != null)
            {
                this.onScrollValue(eventData.scrollDelta.y);
            }
            if (this.onScroll != null)
            {
                this.onScroll(base.gameObject);
            }
        }

        /// <summary>
        /// Callback given the handler's own GameObject.
        /// </summary>
        public delegate void VoidDelegate(GameObject go);
    }
}

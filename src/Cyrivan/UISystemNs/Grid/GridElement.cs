using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Cyrivan.UISystemNs.Grid
{
    /// <summary>
    /// One cell of a grid: its selectable background (a button), icon and number. Its events
    /// carry the cell's index: a click (left on the background), a right click, a gamepad submit,
    /// its selection, the pointer entering (true) or leaving (false), and a drag's begin, moves and
    /// end.
    /// </summary>
    public class GridElement : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, ISubmitHandler,
        IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public Button selectableBg;
        public Image clickIcon;
        public TextMeshProUGUI num;
        [SerializeField]
        GameObject selectMark;

        [NonSerialized]
        public int index;

        public event Action<int> onClick;
        public event Action<int> onRightClick;
        public event Action<int> onJoystickClick;
        public event Action<int> onSelectBg;
        public event Action<int, bool> onPointerEnter;
        public event Action<int> onDragBegin;
        public event Action<int> onDrag;
        public event Action<int> onDragEnd;

        /// <summary>
        /// A click on the background selects the cell first, as the event system selects the
        /// button it clicks.
        /// </summary>
        protected virtual void Awake()
        {
            selectableBg.onClick.AddListener(() => { SelectBg(); Raise(onClick); });
        }

        /// <summary>
        /// Marks the cell as the selected one and tells of it; false only takes the mark away.
        /// </summary>
        public void SelectBg(bool select = true)
        {
            Mark(select);
            if (select)
            {
                Raise(onSelectBg);
            }
        }

        /// <summary>
        /// Shows or hides the selection mark only, telling no one.
        /// </summary>
        public void Mark(bool select)
        {
            if (selectMark != null)
            {
                selectMark.SetActive(select);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                Raise(onRightClick);
            }
        }

        public void OnSubmit(BaseEventData eventData)
        {
            Raise(onJoystickClick);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (onPointerEnter != null)
            {
                onPointerEnter(index, true);
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (onPointerEnter != null)
            {
                onPointerEnter(index, false);
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            Raise(onDragBegin);
        }

        public void OnDrag(PointerEventData eventData)
        {
            Raise(onDrag);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            Raise(onDragEnd);
        }

        void Raise(Action<int> e)
        {
            if (e != null)
            {
                e(index);
            }
        }
    }
}

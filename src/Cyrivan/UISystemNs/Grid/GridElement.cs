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
    /// its selection, and the pointer entering (true) or leaving (false).
    /// </summary>
    public class GridElement : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, ISubmitHandler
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

        protected virtual void Awake()
        {
            selectableBg.onClick.AddListener(() => Raise(onClick));
        }

        /// <summary>
        /// Marks the cell as the selected one and tells of it; false only takes the mark away.
        /// </summary>
        public void SelectBg(bool select = true)
        {
            if (selectMark != null)
            {
                selectMark.SetActive(select);
            }
            if (select)
            {
                Raise(onSelectBg);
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

        void Raise(Action<int> e)
        {
            if (e != null)
            {
                e(index);
            }
        }
    }
}

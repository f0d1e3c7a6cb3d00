using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Cyrivan.UISystemNs.Grid
{
    /// <summary>
    /// One cell of a grid: its selectable background (a button), icon and number; a click on the
    /// background raises onClick with the cell.
    /// </summary>
    public class GridElement : MonoBehaviour
    {
        public Button selectableBg;
        public Image clickIcon;
        public TextMeshProUGUI num;

        public event Action<GridElement> onClick;

        protected virtual void Awake()
        {
            selectableBg.onClick.AddListener(() =>
            {
                if (onClick != null)
                {
                    onClick(this);
                }
            });
        }
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.UISystemNs.Grid
{
    /// <summary>
    /// A page of cells (the GridIcons set on it, else those under it, in order) over a longer
    /// list: cell i of page p stands for entry p * count + i, and the page's events carry that
    /// entry's index. A screen set in its prefab reads its cells before the page wakes.
    /// </summary>
    public class GridPage : MonoBehaviour
    {
        public List<GridIcon> allIcons = new List<GridIcon>();

        [NonSerialized]
        public int curPage;

        /// <summary>
        /// The cell (on the page) last selected.
        /// </summary>
        [NonSerialized]
        public int curSelectBg;

        public event Action<int> OnSelectIcon;
        public event Action<int> OnClick;
        public event Action<int> OnRightClick;
        public event Action<int> OnDragBegin;
        public event Action<int> OnDrag;
        public event Action<int> OnDragEnd;

        void Awake()
        {
            if (allIcons.Count == 0)
            {
                allIcons.AddRange(GetComponentsInChildren<GridIcon>(true));
            }
            for (int i = 0; i < allIcons.Count; i++)
            {
                int cell = i;
                allIcons[i].index = i;
                allIcons[i].onSelectBg += o => { curSelectBg = cell; Raise(OnSelectIcon, cell); };
                allIcons[i].onClick += o => Raise(OnClick, cell);
                allIcons[i].onRightClick += o => Raise(OnRightClick, cell);
                allIcons[i].onDragBegin += o => Raise(OnDragBegin, cell);
                allIcons[i].onDrag += o => Raise(OnDrag, cell);
                allIcons[i].onDragEnd += o => Raise(OnDragEnd, cell);
            }
        }

        public void ClearSelect()
        {
            foreach (GridIcon icon in allIcons)
            {
                icon.SelectBg(false);
            }
        }

        void Raise(Action<int> e, int cell)
        {
            if (e != null)
            {
                e(curPage * allIcons.Count + cell);
            }
        }
    }
}

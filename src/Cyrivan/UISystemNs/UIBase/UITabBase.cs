using System;
using UnityEngine;
using UnityEngine.UI;

namespace Cyrivan.UISystemNs.UIBase
{
    /// <summary>
    /// A row of tabs, one button each (its children in order); the chosen one is not interactable.
    /// A change raises OnTabChange with the new index.
    /// </summary>
    public class UITabBase : MonoBehaviour
    {
        [SerializeField]
        Button[] tabs;

        public event Action<int> OnTabChange;

        public int CurIndex { get; private set; }

        void Awake()
        {
            for (int i = 0; i < tabs.Length; i++)
            {
                int index = i;
                tabs[i].onClick.AddListener(() => ChangeTabWithEvent(index));
            }
            ChangeTab(CurIndex);
        }

        public void ChangeTab(int index)
        {
            CurIndex = index;
            for (int i = 0; i < tabs.Length; i++)
            {
                tabs[i].interactable = i != index;
            }
        }

        public void ChangeTabWithEvent(int index)
        {
            ChangeTab(index);
            if (OnTabChange != null)
            {
                OnTabChange(index);
            }
        }

        /// <summary>
        /// The next tab (or the one before), going round at the ends.
        /// </summary>
        public void NextTabWithEvent(bool next)
        {
            ChangeTabWithEvent((CurIndex + (next ? 1 : tabs.Length - 1)) % tabs.Length);
        }
    }
}

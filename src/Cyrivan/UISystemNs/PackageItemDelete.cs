using System;
using Cyrivan.ItemSystem;
using TMPro;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The count picker for splitting or throwing away a stack: from 1 to max, starting at max.
    /// Confirm hands the count to the caller's action; either way the window closes and the
    /// caller's end runs.
    /// </summary>
    public class PackageItemDelete : MonoBehaviour
    {
        [SerializeField]
        TextMeshProUGUI countText;
        [SerializeField]
        TextMeshProUGUI itemName;

        Action<int> confirm;
        Action end;
        Action cancel;
        int max;
        int count;

        public void Show(Action<int> confirm, Action end, int max, ItemObject item, Action cancel = null)
        {
            this.confirm = confirm;
            this.end = end;
            this.cancel = cancel;
            this.max = max;
            itemName.text = item.ItemBase.Name;
            SetCount(max);
            gameObject.SetActive(true);
        }

        public void Add(int step)
        {
            SetCount(Mathf.Clamp(count + step, 1, max));
        }

        void SetCount(int count)
        {
            this.count = count;
            countText.text = count.ToString();
        }

        /// <summary>
        /// With confirm the picked count goes to the caller; without, its cancel (if any) runs.
        /// </summary>
        public void Exit(bool confirmed)
        {
            gameObject.SetActive(false);
            if (confirmed)
            {
                confirm(count);
            }
            else if (cancel != null)
            {
                cancel();
            }
            if (end != null)
            {
                end();
            }
        }
    }
}

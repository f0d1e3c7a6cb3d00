/*
 * Show fills the icon, title and name, sets the range and stores the actions; SetCount then clamps
 * the starting count and draws the count and the time. Add steps through SetCount. Exit hides the
 * picker before any callback runs.
 */
using System;
using Cyrivan.ItemSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The count picker of UIUtils.ShowNumberSelectMinMax: an item, a count from min to max and,
    /// if asked, the time that many take (game minutes each). Confirm hands the count on; either
    /// way the close action runs.
    /// </summary>
    public class NumberSelectCtr : MonoBehaviour
    {
        [SerializeField]
        Image icon;
        [SerializeField]
        TextMeshProUGUI title;
        [SerializeField]
        TextMeshProUGUI itemName;
        [SerializeField]
        TextMeshProUGUI countText;
        [SerializeField]
        TextMeshProUGUI timeText;

        int min;
        int max;
        int count;
        int minutesEach;
        Action<int> confirm;
        Action close;

        public void Show(int itemId, int min, int max, int count, string title, Action<int> confirm, Action close, bool showTime, int minutesEach, string name)
        {
            ItemCommon item = ItemObject.CreateItem(itemId, 1).ItemBase;
            icon.sprite = UIUtils.GetSpriteByPath(item.IconPath);
            this.title.text = title;
            // A null name falls back to the item's own name.
            itemName.text = name ?? item.Name;
            timeText.gameObject.SetActive(showTime);
            this.min = min;
            this.max = max;
            this.minutesEach = minutesEach;
            this.confirm = confirm;
            this.close = close;
            SetCount(count);
        }

        public void Add(int step)
        {
            SetCount(count + step);
        }

        void SetCount(int value)
        {
            // Example: with min 1 and max 10, a count of 8 plus Add(5) gives 13, held at 10.
            count = Mathf.Clamp(value, min, max);
            countText.text = count.ToString();
            int minutes = count * minutesEach;
            // Minutes are shown as h:mm; 7 items at 25 minutes each is 175, shown as 2:55. The
            // text is written even while the time text is hidden.
            timeText.text = string.Format("{0}:{1:00}", minutes / 60, minutes % 60);
        }

        public void Exit(bool confirmed)
        {
            gameObject.SetActive(false);
            if (confirmed)
            {
                // Unlike close, confirm is not null-checked, so it must be set whenever Exit(true)
                // can run.
                confirm(count);
            }
            if (close != null)
            {
                close();
            }
        }
    }
}

using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Cyrivan.UISystemNs.Grid
{
    /// <summary>
    /// A day of the calendar: its number, the mark of today, and the icons of what happens that
    /// day (birthdays, festivals), as many as it has places for.
    /// </summary>
    public class GridCalender : GridIcon
    {
        public TextMeshProUGUI dateText;
        public Image curDate;
        [SerializeField]
        Image[] infoIcons;

        public void SetCalenderInfo(Sprite[] sprites)
        {
            for (int i = 0; i < infoIcons.Length; i++)
            {
                infoIcons[i].gameObject.SetActive(i < sprites.Length);
                if (i < sprites.Length)
                {
                    infoIcons[i].sprite = sprites[i];
                }
            }
        }
    }
}

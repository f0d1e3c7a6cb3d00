using TMPro;
using UnityEngine;

namespace Cyrivan.UISystemNs.Grid
{
    /// <summary>
    /// One line of the chosen day's events under the calendar (a birthday, a festival, a date).
    /// </summary>
    public class GridCalendarInfo : MonoBehaviour
    {
        public TextMeshProUGUI text;
    }
}

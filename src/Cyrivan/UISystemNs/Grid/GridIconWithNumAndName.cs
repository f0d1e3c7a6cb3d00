using TMPro;
using UnityEngine.UI;

namespace Cyrivan.UISystemNs.Grid
{
    /// <summary>
    /// A recipe or product cell: picture, count and name, and the mark of the recipe a machine is
    /// working on.
    /// </summary>
    public class GridIconWithNumAndName : GridIcon
    {
        public TextMeshProUGUI targetName;
        public Image markIcon;
    }
}

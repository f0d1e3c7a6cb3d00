using TMPro;

namespace Cyrivan.UISystemNs.Grid
{
    /// <summary>
    /// A recipe or product cell: picture, count and name.
    /// </summary>
    public class GridIconWithNumAndName : GridIcon
    {
        public TextMeshProUGUI targetName;
    }
}

using UnityEngine;

namespace Cyrivan.UISystemNs.Grid
{
    /// <summary>
    /// An equipment slot of the player's panel, with the hint that the item picked fits it.
    /// </summary>
    public class GridEquipment : GridIcon
    {
        [SerializeField]
        GameObject canEquipHint;

        public void ShowCanEquipHint(bool show)
        {
            canEquipHint.SetActive(show);
        }
    }
}

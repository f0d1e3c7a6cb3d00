using UnityEngine;

namespace Cyrivan.UISystemNs.Grid
{
    /// <summary>
    /// A bag slot: the item's picture and count, its wear bar and the mark of an item worn.
    /// </summary>
    public class GridPackageIcon : GridIcon
    {
        public UISlider slider;
        [SerializeField]
        GameObject equipMark;

        public void EnableEquipMark(bool enable)
        {
            equipMark.SetActive(enable);
        }
    }
}

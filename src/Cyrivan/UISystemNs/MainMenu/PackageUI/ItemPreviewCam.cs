using Cyrivan.ItemSystem;
using UnityEngine;

namespace Cyrivan.UISystemNs.MainMenu.PackageUI
{
    /// <summary>
    /// The camera that shows the item picked in the bag: the model the player holds it by, under
    /// the stand, replacing the one before; an item held by no model shows none.
    /// </summary>
    public class ItemPreviewCam : MonoBehaviour
    {
        [SerializeField]
        Transform stand;

        GameObject model;

        public void SetItem(int itemId)
        {
            if (model != null)
            {
                Destroy(model);
            }
            MountData mount = ItemObject.CreateItem(itemId, 1).ItemBase.GetMountData();
            if (mount != null)
            {
                model = Instantiate(Resources.Load<GameObject>(mount.resPath), stand, false);
            }
        }
    }
}

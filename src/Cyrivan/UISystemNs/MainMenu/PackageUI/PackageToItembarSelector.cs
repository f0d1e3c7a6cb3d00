using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Cyrivan.UISystemNs.MainMenu.PackageUI
{
    /// <summary>
    /// Puts a bag item on the item bar with the gamepad: after StartSelect the next place chosen
    /// on the item bar swaps with the bag slot, and the selection goes back to where it was.
    /// </summary>
    public class PackageToItembarSelector : MonoBehaviour
    {
        [SerializeField]
        PackageUIBase package;
        [SerializeField]
        PlayerItemBarCtr itemBar;

        GameObject lastSelect;
        int slot;

        public void SetLastSelect(GameObject select)
        {
            lastSelect = select;
        }

        /// <summary>
        /// Nothing to put when the slot is empty.
        /// </summary>
        public void StartSelect(ItemObject item, int slot)
        {
            if (item == null)
            {
                return;
            }
            this.slot = slot;
            gameObject.SetActive(true);
            itemBar.OnLeftClick += Choose;
        }

        void Choose(int place)
        {
            itemBar.OnLeftClick -= Choose;
            Module<Player>.Self.bag.BagExchangeItemBar(place, slot, package.BagIndex);
            itemBar.FreshItem();
            gameObject.SetActive(false);
            EventSystem.current.SetSelectedGameObject(lastSelect);
        }
    }
}

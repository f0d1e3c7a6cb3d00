using System;
using System.Collections.Generic;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The item bar under a bag or shop screen: one slot per place of the player's item bar,
    /// showing its item. The slots' events carry the place's index; putting the item of a place
    /// back into the bag raises onUnequip.
    /// </summary>
    public class PlayerItemBarCtr : MonoBehaviour
    {
        [SerializeField]
        PlayerItemBarSlot[] slots;

        public event Action<int> OnSelectIcon;
        public event Action<int> OnLeftClick;
        public event Action<int> OnRightClick;
        public event Action onUnequip;

        /// <summary>
        /// The place last selected, -1 when none is.
        /// </summary>
        [NonSerialized]
        public int curSelectBg = -1;

        Action<PlayerItemBarSlot, ItemObject> extraIconSet;

        void Awake()
        {
            for (int i = 0; i < slots.Length; i++)
            {
                slots[i].index = i;
                slots[i].onSelectBg += o => { curSelectBg = o; Raise(OnSelectIcon, o); };
                slots[i].onClick += o => Raise(OnLeftClick, o);
                slots[i].onRightClick += o => Raise(OnRightClick, o);
            }
        }

        void OnEnable()
        {
            FreshItem();
        }

        public void FreshItem()
        {
            ItemObject[] items = Module<Player>.Self.bag.itemBar.itemBarItems;
            for (int i = 0; i < slots.Length; i++)
            {
                if (items[i] == null)
                {
                    slots[i].Disable();
                    continue;
                }
                slots[i].Enable();
                slots[i].SetImage(UIUtils.GetSpriteByPath(items[i].ItemBase.IconPath));
                slots[i].num.text = items[i].Number > 1 ? items[i].Number.ToString() : string.Empty;
                if (extraIconSet != null)
                {
                    extraIconSet(slots[i], items[i]);
                }
            }
        }

        /// <summary>
        /// A screen's own look for the slots that hold an item, applied on every refresh.
        /// </summary>
        public void SetExtraIconSet(Action<PlayerItemBarSlot, ItemObject> set)
        {
            extraIconSet = set;
        }

        /// <summary>
        /// The middle button on a place sends its item back into the bag.
        /// </summary>
        public void MiddleClick(int index)
        {
            if (index >= 0 && index < slots.Length)
            {
                Unequip(index);
            }
        }

        /// <summary>
        /// Hides the item of the place (while it is being moved elsewhere).
        /// </summary>
        public void DisableSlot(int index)
        {
            slots[index].Disable();
        }

        /// <summary>
        /// Puts the item of the place back into the bag.
        /// </summary>
        public void Unequip(int index)
        {
            ItemBag bag = Module<Player>.Self.bag;
            ItemObject item = bag.itemBar.itemBarItems[index];
            if (item == null || !bag.AddItem(item, false))
            {
                return;
            }
            bag.itemBar.SetItemObject(null, index);
            FreshItem();
            if (onUnequip != null)
            {
                onUnequip();
            }
        }

        public List<Collider2D> GetAllColliders()
        {
            List<Collider2D> colliders = new List<Collider2D>();
            foreach (PlayerItemBarSlot slot in slots)
            {
                colliders.Add(slot.GetComponent<Collider2D>());
            }
            return colliders;
        }

        public RectTransform GetSlotRectTrans(int index)
        {
            return slots[index].transform as RectTransform;
        }

        /// <summary>
        /// Marks the place as selected, telling no one.
        /// </summary>
        public void SelectBgDirect(int index)
        {
            curSelectBg = index;
            for (int i = 0; i < slots.Length; i++)
            {
                slots[i].Mark(i == index);
            }
        }

        public void ClearSelect()
        {
            SelectBgDirect(-1);
        }

        void Raise(Action<int> e, int index)
        {
            if (e != null)
            {
                e(index);
            }
        }
    }
}

using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.UISystemNs.MainMenu.PackageUI
{
    /// <summary>
    /// The bag screens' rules for using and wearing an item: the player's level against the
    /// item's, the player's body against the equipment's models, and the place a piece is worn.
    /// With showTip a refusal is told on screen.
    /// </summary>
    public static class PackageManager
    {
        public static bool CheckLevel(ItemObject item, bool showTip)
        {
            if (Module<Player>.Self.ActorLevel >= item.ItemBase.Level)
            {
                return true;
            }
            if (showTip)
            {
                UIUtils.ShowTipsMode2(string.Format(TextMgr.GetStr(100161), item.ItemBase.Level), Color.white);
            }
            return false;
        }

        /// <summary>
        /// A piece made only for the other body (it has a model for that one and none for the
        /// player's) can't be worn.
        /// </summary>
        public static bool CheckActor(ItemObject item, bool showTip)
        {
            ItemCommon data = item.ItemBase;
            bool male = Module<Player>.Self.GetGender() == Gender.Male;
            string own = male ? data.equipmentPathMan : data.equipmentPathWoman;
            string other = male ? data.equipmentPathWoman : data.equipmentPathMan;
            if (!string.IsNullOrEmpty(own) || string.IsNullOrEmpty(other))
            {
                return true;
            }
            if (showTip)
            {
                UIUtils.ShowTipsMode2(TextMgr.GetStr(100162), Color.white);
            }
            return false;
        }

        /// <summary>
        /// An accessory goes to the first free accessory place, the first one when all are taken.
        /// </summary>
        public static ActorEquip.EEquipSlot GetEquipPos(ItemObject item)
        {
            switch (item.ItemBase.EquipType)
            {
                case ItemEquipType.Helmet:
                    return ActorEquip.EEquipSlot.Head;
                case ItemEquipType.Cloth:
                    return ActorEquip.EEquipSlot.Body;
                case ItemEquipType.Shoe:
                    return ActorEquip.EEquipSlot.Foot;
                case ItemEquipType.Accessory:
                    for (ActorEquip.EEquipSlot slot = ActorEquip.EEquipSlot.Accessory1; slot <= ActorEquip.EEquipSlot.Accessory3; slot++)
                    {
                        if (Module<Player>.Self.bag.EquipSlot.GetItemObect(slot) == null)
                        {
                            return slot;
                        }
                    }
                    return ActorEquip.EEquipSlot.Accessory1;
                default:
                    return ActorEquip.EEquipSlot.Max;
            }
        }
    }
}

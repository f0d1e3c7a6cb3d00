/*
 * Holds the items worn in six equipment slots, indexed by casting an ActorEquip.EEquipSlot to int.
 * SetTableSlot plays a 2D sound effect, pushes any item already in the slot back out through the
 * unequip callback given at construction, stores the new item and raises onEquip. Serialize and
 * Deserialize write and read a slot count followed by a presence flag and item per slot, so the
 * two must stay in matching order.
 */
using System;
using System.IO;
using Cyrivan.AudioNs;
using Cyrivan.ModuleNs;

namespace Cyrivan.ItemSystem
{
    public class EquipmentBar
    {
        const int audioID = 7;

        ItemObject[] equipments;

        public event Action<bool, ActorEquip.EEquipSlot> onEquip;

        public EquipmentBar(Action<ItemObject, bool, AddItemMode> unequip)
        {
            this.unequip = unequip;
            // Six entries; every EEquipSlot value cast to int must fall below this length or the
            // indexing below throws.
            this.equipments = new ItemObject[6];
        }

        public void SetTableSlot(ActorEquip.EEquipSlot slot, ItemObject tableSlot)
        {
            Module<AudioModule>.Self.PlayEffect2D(audioID, false);
            if (equipments[(int)slot] != null )
            {
                UnequipSlot(slot);
            }
            if (tableSlot != null)
            {
                equipments[(int)slot] = tableSlot;
            }

            // Raised with true even when tableSlot is null, in which case the slot has just been
            // emptied by UnequipSlot.
            if (onEquip != null)
                onEquip(true, slot);
        }

        event Action<ItemObject, bool, AddItemMode> unequip;

        private void UnequipSlot(ActorEquip.EEquipSlot slot)
        {
            // With no unequip handler attached the item stays in its slot and onEquip(false) is
            // not raised.
            if (unequip != null && equipments[(int)slot] != null)
            {
                equipments[(int)slot].ChangeNumber(1);
                unequip(equipments[(int)slot], false, AddItemMode.ForceBag);
                equipments[(int)slot] = null;

                if (onEquip != null)
                    onEquip(false, slot);
            }
        }

        public ItemObject GetItemObect(ActorEquip.EEquipSlot slot)
        {
            if (equipments[(int)slot] == null)
                return null;
            return equipments[(int)slot];
        }

        public ItemEquipmentCmpt GetItemEquipmentCmpt(ActorEquip.EEquipSlot slot)
        {
            if (equipments[(int)slot] == null) 
                return null;
            return equipments[(int)slot].GetComponent<ItemEquipmentCmpt>();
        }
        

        public void Clear()
        {
            for (int i = 0; i < equipments.Length; i++)
            {
                equipments[i] = null;
            }
        }
        ///<summary>save and load record</summary>
        public void Serialize(BinaryWriter w)
        {
            w.Write(equipments.Length);
            for (int i = 0; i < equipments.Length; i++)
            {
                if (equipments[i] != null)
                {
                    w.Write(true);
                    ItemObject.Serialize(w, equipments[i]);
                }
                else
                {
                    w.Write(false);
                }
            }
        }

        public void Deserialize(BinaryReader r)
        {
            int length = r.ReadInt32();
            for (int i = 0; i < length; i++)
            {
                // Slots whose flag is false are left as they were rather than set to null.
                if (r.ReadBoolean())
                {
                    equipments[i] = ItemObject.Deserialize(r);
                }
            }
        }
    }
}

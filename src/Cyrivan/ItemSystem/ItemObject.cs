/*
 * Wraps one stack of an item id: a reference to its ItemCommon data row, a count, and a list of
 * components chosen by the data's item types when the stack is created. All stacks are built
 * through CreateItem or CreateItems, which look the id up in ItemDataMgr. Callers then read
 * components by type, adjust the count and save the stack with Serialize. The count is never
 * clamped here; callers such as ItemBar and ItemTable use RemainCapacity to stay within the stack
 * limit.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Cyrivan.ModuleNs;

namespace Cyrivan.ItemSystem
{
    /// <summary>
    /// A stack of one item id: its count, its data row, and the components its types give it
    /// (equipment wear, seed, farm piece...).
    /// </summary>
    public class ItemObject
    {
        public enum ColorBgType
        {
            Light,
            Dark,
        }

        int number;
        ItemCommon itemBase;
        /// <summary>
        /// Filled once in the constructor; GetComponent returns the first entry of the asked type,
        /// so order decides when two match.
        /// </summary>
        List<object> components = new List<object>();

        ItemObject(ItemCommon itemBase, int number)
        {
            this.itemBase = itemBase;
            this.number = number;
            if (itemBase.ContainsType(ItemType.Equipment))
                components.Add(new ItemEquipmentCmpt(this));
            if (itemBase.ContainsType(ItemType.Food))
                AddComponent(ItemFoodCmpt.Get(itemBase.ID));
            if (itemBase.ContainsType(ItemType.Seed))
                AddComponent(ItemSeedCmpt.Create(this));
            if (itemBase.ContainsType(ItemType.FarmNormalItem))
                AddComponent(ItemFarmNormalItemCmpt.Get(itemBase.ID));
            if (itemBase.ContainsType(ItemType.NutrientContainer))
                AddComponent(ItemNutrientContainerCmpt.Get(itemBase.ID));
            if (itemBase.ContainsType(ItemType.BoxItem))
                AddComponent(ItemBoxItemCmpt.Get(itemBase.ID));
        }

        /// <summary>
        /// A type whose table has no row for the item adds nothing.
        /// </summary>
        void AddComponent(object component)
        {
            if (component != null)
                components.Add(component);
        }

        public ItemCommon ItemBase { get { return itemBase; } }

        public int ItemDataId { get { return itemBase.ID; } }

        public int Number { get { return number; } }

        /// <summary>
        /// One stack of count items, even past the stack limit; null for an unknown id.
        /// </summary>
        public static ItemObject CreateItem(int id, int count = 1)
        {
            ItemCommon data = Module<ItemDataMgr>.Self.GetItemBaseData(id);
            if (data == null)
            {
                Debug.LogError("No item data for id " + id);
                return null;
            }
            return new ItemObject(data, count);
        }

        /// <summary>
        /// count items split into full stacks and a last partial one; null for an unknown id.
        /// Example: 25 with a limit of 10 gives 10, 10 and 5.
        /// </summary>
        public static ItemObject[] CreateItems(int id, int count)
        {
            ItemCommon data = Module<ItemDataMgr>.Self.GetItemBaseData(id);
            if (data == null)
            {
                Debug.LogError("No item data for id " + id);
                return null;
            }
            // Clamped to at least 1 so a limit of 0 still ends the loop; a count of 0 or below
            // gives an empty array.
            int limit = Mathf.Max(1, data.StackLimitedNumber);
            List<ItemObject> items = new List<ItemObject>();
            while (count > 0)
            {
                int n = Mathf.Min(count, limit);
                items.Add(new ItemObject(data, n));
                count -= n;
            }
            return items.ToArray();
        }

        public T GetComponent<T>() where T : class
        {
            foreach (object component in components)
            {
                T t = component as T;
                if (t != null)
                    return t;
            }
            return null;
        }

        public int RemainCapacity()
        {
            // Never negative: a stack of 12 with limit 10, which CreateItem allows, reports 0.
            return Mathf.Max(0, itemBase.StackLimitedNumber - number);
        }

        public void ChangeNumber(int delta)
        {
            // No bounds check, so the count can go past the limit or below zero; callers check
            // Number.
            number += delta;
        }

        public void DeleteNumber(int count)
        {
            number -= count;
        }

        public string GenerateDescription(ColorBgType bgType = ColorBgType.Light)
        {
            string desc = TextMgr.GetStr(itemBase.descId);
            ItemEquipmentCmpt equip = GetComponent<ItemEquipmentCmpt>();
            if (equip != null && equip.MaxDurability > 0)
            {
                // Rich-text colour is white on a dark background and black on a light one.
                // Durability is rounded up, so 37.2 of 100 shows as 38/100.
                string color = bgType == ColorBgType.Dark ? "#FFFFFF" : "#000000";
                desc += string.Format("\n<color={0}>{1}/{2}</color>", color, Mathf.CeilToInt(equip.Durability), Mathf.CeilToInt(equip.MaxDurability));
            }
            return desc;
        }

        /// <summary>
        /// id, count, then the wear of equipment.
        /// </summary>
        public static void Serialize(BinaryWriter w, ItemObject item)
        {
            w.Write(item.ItemDataId);
            w.Write(item.number);
            ItemEquipmentCmpt equip = item.GetComponent<ItemEquipmentCmpt>();
            // Only equipment writes a float, so the reader must see the same item types as at save
            // time.
            if (equip != null)
                w.Write(equip.Durability);
        }

        public static ItemObject Deserialize(BinaryReader r)
        {
            int id = r.ReadInt32();
            int count = r.ReadInt32();
            // The count is restored as saved, even above the stack limit, since CreateItem does
            // not split.
            ItemObject item = CreateItem(id, count);
            ItemEquipmentCmpt equip = item.GetComponent<ItemEquipmentCmpt>();
            if (equip != null)
                equip.Durability = r.ReadSingle();
            return item;
        }
    }
}

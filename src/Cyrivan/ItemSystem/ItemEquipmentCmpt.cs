using System;
using System.Collections.Generic;
using System.Linq;
using Cyrivan.AttrNs;

namespace Cyrivan.ItemSystem
{
    /// <summary>
    /// Wear and tool values of an equipment item. An item whose data has no durability never
    /// wears.
    /// </summary>
    public class ItemEquipmentCmpt
    {
        public ItemObject ItemObject { get; private set; }

        public float Durability { get; set; }

        public ItemEquipmentCmpt(ItemObject item)
        {
            ItemObject = item;
            Durability = MaxDurability;
        }

        public float MaxDurability { get { return ItemObject.ItemBase.durability; } }

        public ItemEquipType EquipType { get { return ItemObject.ItemBase.EquipType; } }

        public float Rate { get { return ItemObject.ItemBase.rate; } }

        public int DigGridCount { get { return ItemObject.ItemBase.digGridCount; } }

        public float DigIntensity { get { return ItemObject.ItemBase.digIntensity; } }

        public string EquipmentPathMan { get { return ItemObject.ItemBase.equipmentPathMan; } }

        public string EquipmentPathWoman { get { return ItemObject.ItemBase.equipmentPathWoman; } }

        class AttrRow
        {
            [DbReader.DbField("item_id", ',')]
            public int itemId;
            [DbReader.DbField("attrs", ',')]
            public string[] attrs = new string[0];
        }

        static Dictionary<int, AttrRow> attrRows;

        /// <summary>
        /// What the item adds to its wearer's attributes (Item_Equipment: "AttrType_value" entries);
        /// null when it adds nothing or is broken.
        /// </summary>
        public AttrModifier CreateAttrModifier()
        {
            if (attrRows == null)
                attrRows = DbReader.Read<AttrRow>(LocalDb.cur.ReadFullTable("Item_Equipment")).ToDictionary(r => r.itemId);
            AttrRow row;
            if (IsBroken() || !attrRows.TryGetValue(ItemObject.ItemDataId, out row) || row.attrs.Length == 0)
                return null;
            AttrData.Value[] values = new AttrData.Value[row.attrs.Length];
            for (int i = 0; i < values.Length; i++)
            {
                string[] pair = row.attrs[i].Split('_');
                values[i] = new AttrData.Value { type = (AttrType)Enum.Parse(typeof(AttrType), pair[0]), value = float.Parse(pair[1], System.Globalization.CultureInfo.InvariantCulture) };
            }
            return new PlusModifier(values);
        }

        public bool IsBroken()
        {
            return MaxDurability > 0 && Durability <= 0;
        }

        /// <summary>
        /// One use's wear; true when this use broke the item, which changes what it gives.
        /// </summary>
        public bool ComsumeDurability()
        {
            if (MaxDurability <= 0 || Durability <= 0)
                return false;
            Durability -= 1;
            if (Durability < 0)
                Durability = 0;
            return Durability <= 0;
        }
    }
}

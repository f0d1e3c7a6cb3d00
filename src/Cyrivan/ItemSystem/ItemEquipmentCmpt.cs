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

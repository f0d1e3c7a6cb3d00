using System.Collections.Generic;
using Cyrivan.ItemSystem;

namespace Cyrivan.CompoundSystem
{
    /// <summary>
    /// One recipe of the Compound table: the book that teaches it, the item it makes, up to three
    /// materials ("id_count") and an optional bonus output.
    /// </summary>
    public class CompoundItem
    {
        [DbReader.DbField("book_id", ',')]
        public int BookID;

        [DbReader.DbField("item_id", ',')]
        public int itemId;

        [DbReader.DbField("type", ',')]
        int compoundType;

        [DbReader.DbField("plug_type", ',')]
        int plugInType;

        [DbReader.DbField("unlock_lv", ',')]
        public int m_UnlockLv;

        /// <summary>
        /// Game minutes a machine takes for one; 0 makes it at once.
        /// </summary>
        [DbReader.DbField("plug_time", ',')]
        public int m_plugTime;

        [DbReader.DbField("unlock_cost", ',')]
        public int UnlockCost;

        [DbReader.DbField("game_level", ',')]
        public int GameLevel;

        [DbReader.DbField("require", ';')]
        string[] require = new string[0];

        [DbReader.DbField("extra", ',')]
        string extra;

        public bool Unlocked { get; private set; }

        public EnumCompound CompoundType { get { return (EnumCompound)compoundType; } }

        public EnumRepairEquipType m_plugInType { get { return (EnumRepairEquipType)plugInType; } }

        public string Name
        {
            get
            {
                ItemCommon data = ModuleNs.Module<ItemDataMgr>.Self.GetItemBaseData(itemId);
                return data == null ? string.Empty : data.Name;
            }
        }

        public ItemObject RequireItem1 { get { return Require(0); } }

        public ItemObject RequireItem2 { get { return Require(1); } }

        public ItemObject RequireItem3 { get { return Require(2); } }

        ItemObject Require(int index)
        {
            if (index >= require.Length)
                return null;
            IdCount idCount = new IdCount(require[index], '_');
            return ItemObject.CreateItem(idCount.id, idCount.count);
        }

        public void Unlock()
        {
            Unlocked = true;
        }

        /// <summary>
        /// The bonus output of one making, or null when the recipe has none.
        /// </summary>
        public ItemObject GetExtraItemNum()
        {
            if (string.IsNullOrEmpty(extra))
                return null;
            IdCount idCount = new IdCount(extra, '_');
            return ItemObject.CreateItem(idCount.id, idCount.count);
        }

        /// <summary>
        /// Makes one: takes its materials from the player's bag, and gives nothing for a score of
        /// 0 or less (a failed game), else the item and the bonus output.
        /// </summary>
        public ItemObject[] CompoundObject(int score)
        {
            foreach (ItemObject require in new ItemObject[] { RequireItem1, RequireItem2, RequireItem3 })
            {
                if (require != null)
                    ModuleNs.Module<Player>.Self.bag.RemoveItem(require.ItemDataId, require.Number);
            }
            List<ItemObject> items = new List<ItemObject>();
            if (score <= 0)
                return items.ToArray();
            items.Add(ItemObject.CreateItem(itemId, 1));
            ItemObject extraItem = GetExtraItemNum();
            if (extraItem != null)
                items.Add(extraItem);
            return items.ToArray();
        }
    }
}

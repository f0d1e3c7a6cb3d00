using System.Collections.Generic;
using System.Linq;

namespace Cyrivan.ItemSystem
{
    /// <summary>
    /// What eating an item gives (Item_Food row): hp and cp as a share of the maximum and as a
    /// value, buffs it adds and buffs it removes (',' lists; an empty list is none, null).
    /// </summary>
    public class ItemFoodCmpt
    {
        [DbReader.DbField("item_id", ',')]
        int itemId;

        [DbReader.DbField("hp_percent", ',')]
        public float hpPercent;

        [DbReader.DbField("hp", ',')]
        public float HpValue;

        [DbReader.DbField("cp_percent", ',')]
        public float cpPercent;

        [DbReader.DbField("cp", ',')]
        public float CpValue;

        [DbReader.DbField("buffs", ',')]
        int[] buffs = new int[0];

        [DbReader.DbField("cancel_buffs", ',')]
        int[] cancelBuffs = new int[0];

        static Dictionary<int, ItemFoodCmpt> rows;

        public int[] buffIds
        {
            get { return buffs.Length == 0 ? null : buffs; }
        }

        public int[] cancelBuffIds
        {
            get { return cancelBuffs.Length == 0 ? null : cancelBuffs; }
        }

        /// <summary>
        /// The row of itemId, or null when it has none.
        /// </summary>
        public static ItemFoodCmpt Get(int itemId)
        {
            if (rows == null)
                rows = DbReader.Read<ItemFoodCmpt>(LocalDb.cur.ReadFullTable("Item_Food")).ToDictionary(r => r.itemId);
            ItemFoodCmpt row;
            rows.TryGetValue(itemId, out row);
            return row;
        }
    }
}

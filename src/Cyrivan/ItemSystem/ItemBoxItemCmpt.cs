using System.Collections.Generic;
using System.Linq;

namespace Cyrivan.ItemSystem
{
    /// <summary>
    /// A box that is opened from the bag (Item_Box row): the Item_Drop list it gives.
    /// </summary>
    public class ItemBoxItemCmpt
    {
        [DbReader.DbField("item_id", ',')]
        int itemId;

        [DbReader.DbField("drop_list", ',')]
        public int DropListID;

        static Dictionary<int, ItemBoxItemCmpt> rows;

        /// <summary>
        /// The row of itemId, or null when it has none.
        /// </summary>
        public static ItemBoxItemCmpt Get(int itemId)
        {
            if (rows == null)
                rows = DbReader.Read<ItemBoxItemCmpt>(LocalDb.cur.ReadFullTable("Item_Box")).ToDictionary(r => r.itemId);
            ItemBoxItemCmpt row;
            rows.TryGetValue(itemId, out row);
            return row;
        }
    }
}

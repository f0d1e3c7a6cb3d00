using System.Collections.Generic;
using System.Linq;

namespace Cyrivan.ItemSystem
{
    /// <summary>
    /// A piece that can be placed in the farm (Item_FarmNormal row): which kind of unit it
    /// becomes, its row in that kind's table (SystemID: a Farm_Machine id, an Automata id, the
    /// seed type of a planting box) and the model that shows it.
    /// </summary>
    public class ItemFarmNormalItemCmpt
    {
        [DbReader.DbField("item_id", ',')]
        int itemId;

        [DbReader.DbField("type", ',')]
        int type;

        [DbReader.DbField("system_id", ',')]
        public int SystemID;

        [DbReader.DbField("model", ',')]
        public string ModelPath;

        static Dictionary<int, ItemFarmNormalItemCmpt> rows;

        public FarmNormalItemType Type
        {
            get { return (FarmNormalItemType)type; }
        }

        /// <summary>
        /// The row of itemId, or null when it has none.
        /// </summary>
        public static ItemFarmNormalItemCmpt Get(int itemId)
        {
            if (rows == null)
                rows = DbReader.Read<ItemFarmNormalItemCmpt>(LocalDb.cur.ReadFullTable("Item_FarmNormal")).ToDictionary(r => r.itemId);
            ItemFarmNormalItemCmpt row;
            rows.TryGetValue(itemId, out row);
            return row;
        }
    }
}

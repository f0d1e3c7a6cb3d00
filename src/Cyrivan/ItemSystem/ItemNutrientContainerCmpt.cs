using System.Collections.Generic;
using System.Linq;
using Cyrivan.HomeNs;

namespace Cyrivan.ItemSystem
{
    /// <summary>
    /// A piece that holds nutrient (Item_NutrientContainer row): how much, and its size.
    /// </summary>
    public class ItemNutrientContainerCmpt
    {
        [DbReader.DbField("item_id", ',')]
        int itemId;

        [DbReader.DbField("max_point", ',')]
        public int MaxPoint;

        [DbReader.DbField("size", ',')]
        int size;

        static Dictionary<int, ItemNutrientContainerCmpt> rows;

        public PlantingBoxSize Size
        {
            get { return (PlantingBoxSize)size; }
        }

        /// <summary>
        /// The row of itemId, or null when it has none.
        /// </summary>
        public static ItemNutrientContainerCmpt Get(int itemId)
        {
            if (rows == null)
                rows = DbReader.Read<ItemNutrientContainerCmpt>(LocalDb.cur.ReadFullTable("Item_NutrientContainer")).ToDictionary(r => r.itemId);
            ItemNutrientContainerCmpt row;
            rows.TryGetValue(itemId, out row);
            return row;
        }
    }
}

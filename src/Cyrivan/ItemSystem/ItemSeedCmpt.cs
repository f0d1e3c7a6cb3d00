using System.Collections.Generic;
using System.Linq;
using Cyrivan.ModuleNs;

namespace Cyrivan.ItemSystem
{
    /// <summary>
    /// What a seed grows into (Item_Seed row): growth points and rates, nutrient use, models by
    /// growth level and the drops of harvest, perfect growth and destruction. Rates are given per
    /// season (spring .. winter); a rate of 0 is a season the plant does not grow in. A
    /// fruit_total_point below 0 is a plant without fruit.
    /// </summary>
    public class ItemSeedCmpt
    {
        [DbReader.DbField("item_id", ',')]
        int itemId;

        [DbReader.DbField("plant_name", ',')]
        int plantNameId;

        /// <summary>
        /// Model paths by growth level.
        /// </summary>
        [DbReader.DbField("model", ';')]
        public string[] Model = new string[0];

        /// <summary>
        /// Growth points up to which each model is shown.
        /// </summary>
        [DbReader.DbField("model_level", ',')]
        public float[] ModelLevel = new float[0];

        [DbReader.DbField("total_point", ',')]
        public float TotalPoint;

        [DbReader.DbField("growth_rate", ',')]
        float[] growthRates = new float[0];

        [DbReader.DbField("fruit_total_point", ',')]
        public float FruitTotalPoint = -1;

        [DbReader.DbField("fruit_growth_rate", ',')]
        float[] fruitGrowthRates = new float[0];

        [DbReader.DbField("nutrient_need", ',')]
        public float NutrientNeedPerSecond;

        [DbReader.DbField("perfect_nutrient", ',')]
        public int GrowPerfectNutrient;

        [DbReader.DbField("drop_harvest", ',')]
        public int DropHarvestId;

        [DbReader.DbField("fruit_drop", ',')]
        public int FruitDropId;

        [DbReader.DbField("perfect_extra_drop", ',')]
        public int GrowPerfectExtraDrop;

        [DbReader.DbField("drop_destroy", ',')]
        public int DropDestroyId;

        static Dictionary<int, ItemSeedCmpt> rows;

        public ItemObject ItemObject { get; private set; }

        public string PlantName
        {
            get { return TextMgr.GetStr(plantNameId); }
        }

        public float GrowthRatePerSecond
        {
            get { return RateOfSeason(growthRates); }
        }

        public float FruitGrowthRatePerSecond
        {
            get { return RateOfSeason(fruitGrowthRates); }
        }

        static float RateOfSeason(float[] rates)
        {
            int season = (int)Module<TimeManager>.Self.SeasonPhase;
            return season < rates.Length ? rates[season] : 0f;
        }

        /// <summary>
        /// The seed part of item, or null when the Item_Seed table has no row for it.
        /// </summary>
        public static ItemSeedCmpt Create(ItemObject item)
        {
            if (rows == null)
                rows = DbReader.Read<ItemSeedCmpt>(LocalDb.cur.ReadFullTable("Item_Seed")).ToDictionary(r => r.itemId);
            ItemSeedCmpt row;
            if (!rows.TryGetValue(item.ItemDataId, out row))
                return null;
            ItemSeedCmpt cmpt = (ItemSeedCmpt)row.MemberwiseClone();
            cmpt.ItemObject = item;
            return cmpt;
        }
    }
}

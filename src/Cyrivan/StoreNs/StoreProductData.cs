using System.Collections.Generic;
using System.Linq;

namespace Cyrivan.StoreNs
{
    /// <summary>
    /// One row of the Store_Product table: an item a store sells, what it costs ("price_count":
    /// price of the currency for count of the item; currency 0 is money) and how many the store
    /// has each day.
    /// </summary>
    public class StoreProductData
    {
        [DbReader.DbField("id", ',')]
        public int id;

        [DbReader.DbField("item_id", ',')]
        public int itemId;

        [DbReader.DbField("currency", ',')]
        public int currency_itemId;

        [DbReader.DbField("exchange", ',')]
        string exchange = "0_1";

        [DbReader.DbField("stock", ',')]
        public int stock;

        static Dictionary<int, StoreProductData> rows;

        DoubleInt exchangeRate;

        public DoubleInt exchangeRateData
        {
            get
            {
                if (exchangeRate == null)
                    exchangeRate = DoubleInt.ParseDoubleId(exchange);
                return exchangeRate;
            }
        }

        public bool IsMoneyBuy
        {
            get { return currency_itemId == 0; }
        }

        /// <summary>
        /// Null for an id the table lacks.
        /// </summary>
        public static StoreProductData GetRefData(int id)
        {
            if (rows == null)
                rows = DbReader.Read<StoreProductData>(LocalDb.cur.ReadFullTable("Store_Product")).ToDictionary(r => r.id);
            StoreProductData row;
            rows.TryGetValue(id, out row);
            return row;
        }
    }
}

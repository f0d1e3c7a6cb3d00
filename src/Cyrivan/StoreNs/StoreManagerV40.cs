using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyrivan.ArchiveNs;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.StoreNs
{
    /// <summary>
    /// The NPC stores (Store table): each one's money, its goods on sale and what players sold it
    /// that can be bought back. A store restocks, gets its money back and takes a new day's
    /// quota of goods to buy when it is opened on a new day; the price index, by which buying
    /// prices go up or down, is rolled each day. Kept in the save.
    /// </summary>
    [ModuleRequire(typeof(TimeManager), typeof(ItemDataMgr))]
    public class StoreManagerV40 : ArchivableModule<StoreManagerV40>
    {
        /// <summary>
        /// One row of the Store table. Lists are split on ','; dialogs are Text ids.
        /// </summary>
        public class StoreData
        {
            [DbReader.DbField("id", ',')]
            public int id;

            [DbReader.DbField("name", ',')]
            public int nameId;

            [DbReader.DbField("npc_head", ',')]
            public string npcHeadIcon;

            [DbReader.DbField("products", ',')]
            public int[] productIds = new int[0];

            /// <summary>
            /// The recycle tags of the goods the store buys; none: it buys nothing.
            /// </summary>
            [DbReader.DbField("recycle", ',')]
            public int[] recycleProductData = new int[0];

            /// <summary>
            /// How many goods it buys a day.
            /// </summary>
            [DbReader.DbField("recycle_max", ',')]
            public int recycleMax;

            [DbReader.DbField("money", ',')]
            public int money;

            [DbReader.DbField("dialog_default", ',')]
            int defaultDialog;

            [DbReader.DbField("dialog_buy", ',')]
            int buyDialog;

            [DbReader.DbField("dialog_sold_out", ',')]
            int soldOutDialog;

            [DbReader.DbField("dialog_sell", ',')]
            int sellDialog;

            [DbReader.DbField("dialog_full", ',')]
            int fullDialog;

            [DbReader.DbField("dialog_dislike", ',')]
            int dislikeDialog;

            public string GetDefaultDialog()
            {
                return TextMgr.GetStr(defaultDialog);
            }

            /// <summary>
            /// After a purchase, or when the goods are sold out.
            /// </summary>
            public string GetBuyDialog(bool bought)
            {
                return TextMgr.GetStr(bought ? buyDialog : soldOutDialog);
            }

            /// <summary>
            /// After the store bought goods, or when it buys no more today.
            /// </summary>
            public string GetSellDialog(bool sold)
            {
                return TextMgr.GetStr(sold ? sellDialog : fullDialog);
            }

            public string GetDislikeDialog()
            {
                return TextMgr.GetStr(dislikeDialog);
            }
        }

        public class Product
        {
            public int productId;
            public ItemObject itemObj;
        }

        /// <summary>
        /// Goods sold to the store, bought back at the price they were sold for.
        /// </summary>
        public class RepurchaseItem
        {
            public ItemObject itemobj;
            public DoubleInt exchangeRate;
        }

        public class Store
        {
            public StoreData storeData;
            public int ownMoney;
            public List<Product> productsOnSale = new List<Product>();
            public List<RepurchaseItem> repurchaseItem = new List<RepurchaseItem>();
            public int recycledCount;
            public int day = -1;

            public int StoreNameId
            {
                get { return storeData.nameId; }
            }

            public bool CheckRepurchaseItemTag(int tag)
            {
                return storeData.recycleProductData.Contains(tag);
            }

            public int GetRemainRecycleCount()
            {
                return Mathf.Max(0, storeData.recycleMax - recycledCount);
            }

            /// <summary>
            /// A new day: full stock, its money back, a new quota, nothing to buy back.
            /// </summary>
            public void Refresh(int today)
            {
                day = today;
                ownMoney = storeData.money;
                recycledCount = 0;
                repurchaseItem.Clear();
                productsOnSale.Clear();
                foreach (int productId in storeData.productIds)
                {
                    StoreProductData product = StoreProductData.GetRefData(productId);
                    if (product != null)
                        productsOnSale.Add(new Product() { productId = productId, itemObj = ItemObject.CreateItem(product.itemId, product.stock) });
                }
            }
        }

        List<StoreData> storeDatas = new List<StoreData>();
        Dictionary<int, Store> stores = new Dictionary<int, Store>();
        int priceDay = -1;

        public Store CurStore { get; private set; }

        /// <summary>
        /// Buying prices are multiplied by it: 0.8 to 1.2 in steps of 0.05, a new one each day.
        /// </summary>
        public float CurPriceIndex { get; private set; }

        protected override void OnLoad()
        {
            base.OnLoad();
            storeDatas = DbReader.Read<StoreData>(LocalDb.cur.ReadFullTable("Store"));
        }

        protected override void OnInit()
        {
            base.OnInit();
            stores.Clear();
            CurStore = null;
            CurPriceIndex = 1f;
            priceDay = Today;
        }

        static int Today
        {
            get { return Module<TimeManager>.Self.DateTime.DayOfWorld; }
        }

        public bool CanOpenStore(int storeId)
        {
            return GetStore(storeId) != null;
        }

        /// <summary>
        /// The store of storeId as it is today; null when the Store table has no such store.
        /// </summary>
        public Store GetStore(int storeId)
        {
            Store store;
            if (!stores.TryGetValue(storeId, out store))
            {
                StoreData data = storeDatas.Find(d => d.id == storeId);
                if (data == null)
                    return null;
                store = new Store() { storeData = data };
                stores[storeId] = store;
            }
            if (store.day != Today)
                store.Refresh(Today);
            return store;
        }

        /// <summary>
        /// Opens storeId as the current store.
        /// </summary>
        public void LoadStore(int storeId)
        {
            if (priceDay != Today)
            {
                priceDay = Today;
                CurPriceIndex = Random.Range(16, 25) * 0.05f;
            }
            CurStore = GetStore(storeId);
        }

        /// <summary>
        /// Price index and its day, then each store: id, day, money, goods bought today, the
        /// stock of each product and what can be bought back.
        /// </summary>
        protected override void Serialize(BinaryWriter w)
        {
            w.Write(CurPriceIndex);
            w.Write(priceDay);
            w.Write(stores.Count);
            foreach (Store store in stores.Values)
            {
                w.Write(store.storeData.id);
                w.Write(store.day);
                w.Write(store.ownMoney);
                w.Write(store.recycledCount);
                w.Write(store.productsOnSale.Count);
                foreach (Product product in store.productsOnSale)
                {
                    w.Write(product.productId);
                    w.Write(product.itemObj.Number);
                }
                w.Write(store.repurchaseItem.Count);
                foreach (RepurchaseItem item in store.repurchaseItem)
                {
                    ItemObject.Serialize(w, item.itemobj);
                    w.Write(item.exchangeRate.id0);
                    w.Write(item.exchangeRate.id1);
                }
            }
        }

        protected override void Deserialize(BinaryReader r)
        {
            stores.Clear();
            CurStore = null;
            CurPriceIndex = r.ReadSingle();
            priceDay = r.ReadInt32();
            int count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                int id = r.ReadInt32();
                Store store = new Store() { storeData = storeDatas.Find(d => d.id == id) };
                store.day = r.ReadInt32();
                store.ownMoney = r.ReadInt32();
                store.recycledCount = r.ReadInt32();
                int products = r.ReadInt32();
                for (int j = 0; j < products; j++)
                {
                    int productId = r.ReadInt32();
                    int number = r.ReadInt32();
                    StoreProductData data = StoreProductData.GetRefData(productId);
                    if (data != null)
                        store.productsOnSale.Add(new Product() { productId = productId, itemObj = ItemObject.CreateItem(data.itemId, number) });
                }
                int repurchases = r.ReadInt32();
                for (int j = 0; j < repurchases; j++)
                {
                    ItemObject item = ItemObject.Deserialize(r);
                    store.repurchaseItem.Add(new RepurchaseItem() { itemobj = item, exchangeRate = new DoubleInt(r.ReadInt32(), r.ReadInt32()) });
                }
                if (store.storeData != null)
                    stores[id] = store;
            }
        }
    }
}

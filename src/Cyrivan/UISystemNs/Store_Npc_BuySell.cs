using System;
using Cyrivan.FeatureNs;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using Cyrivan.StoreNs;
using TMPro;
using UnityEngine;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// The store screen's trade dialog: the player picks how many trades to make (one trade is
    /// exchange.id1 of the item for exchange.id0 of the currency), and confirming makes them with
    /// the bag and the store. Its buttons call ChangeCount, Confirm and Cancel.
    /// </summary>
    public class Store_Npc_BuySell : MonoBehaviour
    {
        [SerializeField] TextMeshProUGUI countText;
        [SerializeField] TextMeshProUGUI priceText;

        int storeId;
        bool isBuy;
        int max;
        int count;
        DoubleInt exchange;
        ItemObject item;
        Action onEnd;
        Action onCancel;
        Action<int> onDeal;
        int currencyId;

        public void SetStoreId(int id)
        {
            storeId = id;
        }

        /// <summary>
        /// A money price as the store asks it today: by the price index, then the player's buy
        /// price features.
        /// </summary>
        public int ModifiedBuyPrice(int price, int itemId)
        {
            int modified = Mathf.RoundToInt(price * Module<StoreManagerV40>.Self.CurPriceIndex);
            modified += Mathf.RoundToInt(Module<FeatureModule>.Self.ModifyFloat(FeatureType.BuyPrice, modified));
            return Mathf.Max(1, modified);
        }

        /// <summary>
        /// The money the store pays for one trade of item (SellPrice.id1 of it): its price, raised
        /// by the player's sell price features.
        /// </summary>
        public int SellPrice(ItemObject item)
        {
            int price = item.ItemBase.SellPrice.id0;
            return price + Mathf.RoundToInt(Module<FeatureModule>.Self.ModifyFloat(FeatureType.SellPrice, price));
        }

        /// <summary>
        /// Opens the dialog for up to max trades of item; ownCurrency is what the player has of
        /// the currency (currencyId, 0 money).
        /// </summary>
        public void Show(bool isBuy, int max, DoubleInt exchange, ItemObject item, Action onEnd, Action onCancel, Action<int> onDeal, int ownCurrency, int currencyId = 0)
        {
            this.isBuy = isBuy;
            this.exchange = exchange;
            this.item = item;
            this.onEnd = onEnd;
            this.onCancel = onCancel;
            this.onDeal = onDeal;
            this.currencyId = currencyId;
            int price = Price;
            this.max = isBuy && price > 0 ? Mathf.Min(max, ownCurrency / price) : max;
            count = Mathf.Min(1, this.max);
            gameObject.SetActive(true);
            Fresh();
        }

        /// <summary>
        /// What one trade costs: a bought product is priced as the store asks today, goods sold
        /// by the player's features.
        /// </summary>
        int Price
        {
            get
            {
                if (!isBuy)
                    return SellPrice(item);
                if (currencyId == 0 && !IsRepurchase)
                    return ModifiedBuyPrice(exchange.id0, item.ItemDataId);
                return exchange.id0;
            }
        }

        bool IsRepurchase
        {
            get { return Store.repurchaseItem.Exists(r => r.itemobj == item); }
        }

        StoreManagerV40.Store Store
        {
            get { return Module<StoreManagerV40>.Self.GetStore(storeId); }
        }

        public void ChangeCount(int delta)
        {
            count = Mathf.Clamp(count + delta, Mathf.Min(1, max), max);
            Fresh();
        }

        void Fresh()
        {
            if (countText != null)
                countText.text = (count * exchange.id1).ToString();
            if (priceText != null)
                priceText.text = (count * Price).ToString();
        }

        /// <summary>
        /// Makes the trades: buying takes the price from the bag and the goods from the store's
        /// stock (bought-back goods leave its list when none are left); selling takes the goods
        /// from the bag, pays for them and puts them up to be bought back.
        /// </summary>
        public void Confirm()
        {
            if (count <= 0)
            {
                Cancel();
                return;
            }
            ItemBag bag = Module<Player>.Self.bag;
            int pay = count * Price;
            int number = count * exchange.id1;
            if (isBuy)
            {
                if (currencyId == 0 ? !bag.ChangeMoney(-pay) : bag.GetItemCount(currencyId) < pay)
                    return;
                if (currencyId != 0)
                    bag.RemoveItem(currencyId, pay);
                bag.AddItem(item.ItemDataId, number);
                bool repurchase = IsRepurchase;
                item.DeleteNumber(number);
                if (repurchase && item.Number <= 0)
                    Store.repurchaseItem.RemoveAll(r => r.itemobj == item);
            }
            else
            {
                bag.RemoveItem(item, number);
                bag.ChangeMoney(pay);
                StoreManagerV40.Store store = Store;
                store.recycledCount += count;
                store.repurchaseItem.Add(new StoreManagerV40.RepurchaseItem() { itemobj = ItemObject.CreateItem(item.ItemDataId, number), exchangeRate = new DoubleInt(exchange.id0, exchange.id1) });
            }
            if (onDeal != null)
                onDeal(count);
            Close(onEnd);
        }

        public void Cancel()
        {
            Close(onCancel);
            if (onEnd != null)
                onEnd();
        }

        void Close(Action then)
        {
            gameObject.SetActive(false);
            if (then != null)
                then();
        }
    }
}

/*
 * Drives an NPC shop screen layered on the shared package (bag) UI. It shows the store's stock or
 * its buy-back list in a paged grid, and the player's bag and item bar beside it. It also tracks
 * which of the three areas holds the selection. SetStoreId must run before Start, because Start,
 * the grid fills and the icon tints all read the cached curStore. Right-clicks, the interact
 * button and the "UIOtherPackageEquip" message all lead into StartBuy or StartSell. Those open the
 * shared buy/sell dialog, save the UI selection, and on completion refresh the bag, store and item
 * bar and restore that selection.
 */
using System.Collections.Generic;
using UnityEngine;
using Cyrivan;
using Cyrivan.ModuleNs;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Cyrivan.MessageSystem;
using Cyrivan.UISystemNs.MainMenu.PackageUI;
using Cyrivan.UISystemNs;
using Cyrivan.UISystemNs.Grid;
using Cyrivan.UISystemNs.UIBase;
using Cyrivan.ItemSystem;
using Cyrivan.InputSolutionNs;
using Cyrivan.StoreNs;
using static Cyrivan.StoreNs.StoreManagerV40;

namespace Cyrivan.UISystemNs
{
    public class Store_Npc_UI : PackageUIBase
    {
        /// <summary>
        /// Which of the three selectable regions owns the current highlight; none is the state
        /// before the first selection.
        /// </summary>
        private enum SelectableBgArea{Bag, Itembar, Store, none}
        [SerializeField]
        private TextMeshProUGUI storeName;
        [SerializeField]
        private Store_Npc_BuySell buySell;
        [SerializeField]
        Store_Npc_Info npcInfo;
        public GridPage storeGrid;
        /// <summary>
        /// Second grid that receives the incoming page while a store page-turn animation runs; its
        /// page is copied back into storeGrid when the turn ends.
        /// </summary>
        public GridPage storeGridNext;
        [SerializeField]
        private UIPageTurning storePageTurning;
        [SerializeField]
        private GameObject storePageLeft;
        [SerializeField]
        private GameObject storePageRight;
        [SerializeField]
        private GameObject storeJoyLeft;
        [SerializeField]
        private GameObject storeJoyRight;
        [SerializeField]
        private GameObject packageJoyLeft;
        [SerializeField]
        private GameObject packageJoyRight;
        [SerializeField]
        private CanvasGroup storeCanvasGroup;

        /// <summary>
        /// Label for the store manager's current price index, shown as a percentage with a rise or
        /// drop arrow.
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI prizeIndex;
        [SerializeField]
        private Image prizeIndexState;
        [SerializeField]
        private Sprite prizeRiseSprite;
        [SerializeField]
        private Sprite prizeDropSprite;

        [SerializeField]
        private TextMeshProUGUI storeMoney;

        [SerializeField]
        private UITabBase storeTab;
        /// <summary>
        /// True only when the store has recycle products; gates the buy-back tab, tab switching and
        /// all selling.
        /// </summary>
        bool enableStoreTab;
        /// <summary>
        /// Guards StartBuySell and EndBuySell so the saved UI selection is captured once per dialog
        /// and restored once.
        /// </summary>
        bool startBuySell = false;
        GameObject buySellLastSelect;
        /// <summary>
        /// When true, storeItems mirrors curStore.repurchaseItem; otherwise it mirrors
        /// curStore.productsOnSale.
        /// </summary>
        bool isRepurchase;
        SelectableBgArea curSelectArea = SelectableBgArea.none;
        
        /// <summary>
        /// Flat list with the same indices as whichever store list is active, so a grid index can
        /// be used directly on repurchaseItem or productsOnSale.
        /// </summary>
        List<ItemObject> storeItems = new List<ItemObject>();
        private Store curStore;

        /// <summary>
        /// Loads the store into the manager and caches it. Fills the header and NPC panel. Shows
        /// the tab strip only when recycleProductData is non-null and non-empty, because that tab
        /// holds the buy-back list of sold items.
        /// </summary>
        public void SetStoreId(int id)
        {
            Module<StoreManagerV40>.Self.LoadStore(id);
            buySell.SetStoreId(id);
            curStore = Module<StoreManagerV40>.Self.CurStore;

            storeName.text = TextMgr.GetStr(curStore.StoreNameId);
            npcInfo.SetHead(curStore.storeData.npcHeadIcon);
            npcInfo.SetDefaultDialog(curStore.storeData.GetDefaultDialog());
            bool enable = curStore.storeData.recycleProductData != null && curStore.storeData.recycleProductData.Length > 0;
            enableStoreTab = enable;
            storeTab.gameObject.SetActive(enable);
        }

        public GameObject BuySellObj
        { get { return buySell.gameObject; } }

        /// <summary>
        /// Registered in Awake, before Start, so the item bar's very first fill already uses the
        /// store's recycle-tag dimming.
        /// </summary>
        void Awake()
        {
            playerItemBar.SetExtraIconSet(ExtraItembarIconSet);
        }
        /// <summary>
        /// Wires grid, paging and tab events, then shows the sale list from page 0. The price label
        /// formats CurPriceIndex with "{0:P0}", so 1.15 shows as about 115%. The arrow is hidden
        /// when the index is exactly 1, shows the rise sprite above 1 and the drop sprite below it.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            storeGrid.OnSelectIcon += StoreSelect;
            packageGrid.OnRightClick += RightClickPackage;
            storeGrid.OnRightClick += RightClickStore;
            playerItemBar.OnRightClick += RightClickItemBar;
            storePageTurning.OnPageTurningStart += StoreTurningStart;
            storePageTurning.OnPageTurningEnd += StoreTurningEnd;
            storePageTurning.checkPage += StoreCheckBagPage;

			storeTab.OnTabChange += SwitchStoreTab;
            storeTab.ChangeTab(0);

            FreshStore(0);

            prizeIndex.text = string.Format(TextMgr.GetStr(250011), string.Format("{0:P0}", Module<StoreManagerV40>.Self.CurPriceIndex));
            prizeIndexState.sprite = Module<StoreManagerV40>.Self.CurPriceIndex > 1f ? prizeRiseSprite : prizeDropSprite;
            prizeIndexState.gameObject.SetActive(Module<StoreManagerV40>.Self.CurPriceIndex != 1f);
        }

        public void SetStoreTabActive(bool active)
        {
            storeTab.gameObject.SetActive(active);
            enableStoreTab = active;
        }

        /// <summary>
        /// Tab 0 shows products on sale and any other tab shows the buy-back list; either switch
        /// restarts from page 0. Ignored while the store has no recycle data.
        /// </summary>
        public void SwitchStoreTab(int page)
        {
            if (!enableStoreTab)
            {
                return;
            }
            isRepurchase = page != 0;
            FreshStore(0);
        }
        

        /// <summary>
        /// Pre-fills the hidden grid with the neighbouring page so the animation shows real
        /// content; pageTweening blocks further turns until the end event.
        /// </summary>
        protected void StoreTurningStart(bool next, GameObject arg2)
        {
            pageTweening = true;
            SetStoreIcon(storeGridNext, storeGrid.curPage + (next ? 1 : -1));
        }

        /// <summary>
        /// Shifts the selected global index by one page so it keeps pointing at the same slot. With
        /// 12 icons, index 3 becomes 15 on a forward turn. The refreshed page is then copied back
        /// into storeGrid.
        /// </summary>
        protected void StoreTurningEnd(bool next, GameObject arg2)
        {
            pageTweening = false;

            curSelectItemIndex += next? storeGrid.allIcons.Count : -storeGrid.allIcons.Count;
            PackageFreshOnTurningEnd();

            SetStoreIcon(storeGrid, storeGridNext.curPage);
        }

        protected void SetStoreIcon(GridPage page, int curPage)
        {
            SetStoreGridIcon(page, curPage);
        }
        /// <summary>
        /// The middle click goes to the bag base handler or to the item bar, depending on the
        /// selected area; with the store selected it does nothing.
        /// </summary>
        protected override void BagMiddleClick(object[] obj)
        {
            if (curSelectArea == SelectableBgArea.Bag)
            {
                base.BagMiddleClick(obj);
            }
            else if (curSelectArea == SelectableBgArea.Itembar)
            {
                playerItemBar.MiddleClick(playerItemBar.curSelectBg);
            }
        }
        /// <summary>
        /// Allows a forward turn only while curPage is below the last page index, (count - 1) /
        /// pageSize. For example, 25 items and 12 icons give last page 2. With no items, (-1)/12
        /// truncates to 0, so no forward turn from page 0.
        /// </summary>
        protected bool StoreCheckBagPage(bool next)
        {
            if (pageTweening)
            {
                return false;
            }
            if (next)
            {
                return storeGrid.curPage < (storeItems.Count - 1) / storeGrid.allIcons.Count;
            }
            else
            {
                return storeGrid.curPage > 0;
            }
        }
        /// <summary>
        /// Item-bar right-click sells the current selection if the item is sellable, otherwise
        /// shows a tip; nothing happens with no selection.
        /// </summary>
        void RightClickItemBar(int obj)
        {
            if (curSelectItem == null)
            {
                return;
            }
            if (curSelectItem.ItemBase.CanSell)
            {
                StartSell();
            }
            else
            {
                UIUtils.ShowTipsMode2(TextMgr.GetStr(100538), Color.white, 1.5f);
            }
        }
        /// <summary>
        /// The grid reports a global item index; subtracting the page offset gives the icon on the
        /// visible page to highlight before the buy starts.
        /// </summary>
        void RightClickStore(int index)
        {
            storeGrid.allIcons[index - storeGrid.curPage * storeGrid.allIcons.Count].SelectBg();
            if (curSelectItem == null)
            {
                return;
            }
            StartBuy();
        }
        /// <summary>
        /// Same page-offset conversion as the store grid, then sell or show the not-sellable tip.
        /// </summary>
        void RightClickPackage(int index)
        {
            packageGrid.allIcons[index - packageGrid.curPage * packageGrid.allIcons.Count].SelectBg();
            if (curSelectItem == null)
            {
                return;
            }
            if (curSelectItem.ItemBase.CanSell)
            {
                StartSell();
            }
            else
            {
                UIUtils.ShowTipsMode2(TextMgr.GetStr(100538), Color.white, 1.5f);
            }
        }

        /// <summary>
        /// Pushes a non-main package input scheme and subscribes to messages; OnDisable undoes
        /// both, so enable and disable must stay paired.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            startBuySell = false;
            Module<InputSolutionModule>.Self.Push(SolutionType.PackageUI_NotMain);
            MessageManager.Instance.Subscribe("UIOtherPackageEquip", UseItem);
            MessageManager.Instance.Subscribe("UIBaseLowerTab", TabChange);
        }
        /// <summary>
        /// obj[0] carries a direction: a positive value moves to the next tab, anything else to the
        /// previous one; ignored when the tab strip is disabled.
        /// </summary>
        void TabChange(object[] obj)
        {
            if (enableStoreTab)
            {
                storeTab.NextTabWithEvent((int)obj[0] > 0);
            }
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            MessageManager.Instance.Unsubscribe("UIOtherPackageEquip", UseItem);
            MessageManager.Instance.Unsubscribe("UIBaseLowerTab", TabChange);
            // Pop only runs when the input module instance exists.
            if (Module<InputSolutionModule>.Self != null)
            {
                Module<InputSolutionModule>.Self.Pop();
            }
        }

        /// <summary>
        /// After a page turn, re-reads the info panel for the area that owns the selection so it
        /// matches the shifted curSelectItemIndex.
        /// </summary>
        protected override void PackageFreshOnTurningEnd()
        {
            base.PackageFreshOnTurningEnd();
            if (curSelectArea == SelectableBgArea.Bag)
            {
                FreshItemInfo(curSelectItemIndex);
            }
            else if (curSelectArea == SelectableBgArea.Store)
            {
                FreshStoreInfo(curSelectItemIndex);
            }
        }

        /// <summary>
        /// Rebuilds storeItems from the active list and draws the given page; callers pass the
        /// current page after a trade so the view stays put.
        /// </summary>
        void FreshStore(int page)
        {
            storeItems.Clear();
            if (isRepurchase)
            {
                for (int i = 0; i < curStore.repurchaseItem.Count; i++)
                {
                    storeItems.Add(curStore.repurchaseItem[i].itemobj);
                }
            }
            else
            {
                for (int i = 0; i < curStore.productsOnSale.Count; i++)
                {
                    storeItems.Add(curStore.productsOnSale[i].itemObj);
                }
            }
            SetStoreGridIcon(storeGrid, page);
        }
        /// <summary>
        /// Bag icons whose recycle tag the store won't accept are drawn at 0.4 alpha; accepted ones
        /// stay fully opaque.
        /// </summary>
        protected override void ExtraBagIconSet(GridPackageIcon gridIcon, ItemObject item)
        {
            base.ExtraBagIconSet(gridIcon, item);
            bool flag = curStore.CheckRepurchaseItemTag(item.ItemBase.RecycleTag);
            Color col = Color.white;
            col.a = flag ? 1f : 0.4f;
            gridIcon.clickIcon.color = col;
            gridIcon.num.color = col;
        }
        /// <summary>
        /// Item-bar counterpart of ExtraBagIconSet, installed in Awake, using the same 0.4 alpha
        /// rule.
        /// </summary>
        void ExtraItembarIconSet(PlayerItemBarSlot gridIcon, ItemObject item)
        {
            bool flag = curStore.CheckRepurchaseItemTag(item.ItemBase.RecycleTag);
            Color col = Color.white;
            col.a = flag ? 1f : 0.4f;
            gridIcon.clickIcon.color = col;
            gridIcon.num.color = col;
        }
        /// <summary>
        /// Updates the store's money label and page arrows, then fills every icon of the page.
        /// Global index = page * pageSize + i, and slots past the end are disabled. Stock of 0
        /// shows the sold-out mark. Buy-back entries show their stored money price. Products on
        /// sale show either a money price or a price in another currency item.
        /// </summary>
        void SetStoreGridIcon(GridPage grid, int curPage)
        {
            storeMoney.text = curStore.ownMoney.ToString();

            grid.curPage = curPage;
            storePageLeft.SetActive(curPage > 0);
            storePageRight.SetActive(curPage < (storeItems.Count - 1) / grid.allIcons.Count);
            for (int i = 0; i < grid.allIcons.Count; i++)
            {
                int itemIndex = grid.curPage * grid.allIcons.Count + i;
                var icon = grid.allIcons[i] as GridStoreItem;
                if (itemIndex >= storeItems.Count)
                {
                    icon.Disable();
                }
                else
                {
                    ItemObject item = storeItems[itemIndex];
                    var equipCmpt = item.GetComponent<ItemEquipmentCmpt>();
                    icon.Enable();
                    Sprite icoSprite = UIUtils.GetSpriteByPath(item.ItemBase.IconPath);
                    icon.SetImage(icoSprite);
                    icon.num.text = item.Number.ToString();
                    icon.SetSoldOutIcon(item.Number == 0);

                    // Buy-back prices are the rate stored on the entry: id0 money for id1 items,
                    // with a neutral premium of 1.
                    if (isRepurchase)
                    {
                        var repurInfo = curStore.repurchaseItem[itemIndex];
                        icon.prize.SetExchange(UIUtils.GetSpriteByPath("Sprites/Package/money"),
                            repurInfo.exchangeRate.id0, icoSprite, repurInfo.exchangeRate.id1);
                        icon.SetPricePremium(1f);
                    }
                    else
                    {
                        var productsOnSale = curStore.productsOnSale[itemIndex];
                        StoreProductData refData = StoreProductData.GetRefData(productsOnSale.productId);

                        if (refData.IsMoneyBuy)
                        {
                            // Premium is the listed price over the item's base BuyPrice, cast to
                            // float so 150/100 gives 1.5, not 1. The shown price is passed through
                            // ModifiedBuyPrice, while the premium uses the unmodified value.
                            int prize = refData.exchangeRateData.id0;
                            icon.SetPricePremium((float)prize / item.ItemBase.BuyPrice);
                            icon.prize.SetExchange(UIUtils.GetSpriteByPath("Sprites/Package/money"),
                                buySell.ModifiedBuyPrice(prize, item.ItemDataId), icoSprite, refData.exchangeRateData.id1);
                        }
                        else
                        {
                            // Non-money products are priced in a currency item, shown with that
                            // item's icon, the raw rate and no premium.
                            Sprite sprite1 = UIUtils.GetSpriteByPath(Module<ItemDataMgr>.Self.GetIconPath(refData.currency_itemId));
                            icon.SetPricePremium(1);
                            icon.prize.SetExchange(sprite1, refData.exchangeRateData.id0, icoSprite, refData.exchangeRateData.id1);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Indices past the end of storeItems clear the info panel through the null path instead of
        /// throwing.
        /// </summary>
        protected void FreshStoreInfo(int index)
        {
            if (index >= storeItems.Count)
            {
                FreshStoreInfo(null, index);
            }
            else
            {
                FreshStoreInfo(storeItems[index], index);
            }
        }

        public override void SortPackage()
        {
            base.SortPackage();
            if (curSelectArea == SelectableBgArea.Bag)
            {
                FreshItemInfo(curSelectItemIndex);
            }
        }

        /// <summary>
        /// Fills the shared info panel for a store entry and records it as the current selection
        /// used by StartBuy. The affordability flag compares the player's money or currency-item
        /// count with exchangeRateData.id0 (the stored rate for buy-back entries).
        /// </summary>
        public void FreshStoreInfo(ItemObject item, int index)
        {
            if (item != null)
            {
                itemRaw.gameObject.SetActive(true);
                itemPreObj.SetItem(item.ItemBase.ID);
                itemName.gameObject.SetActive(true);
                itemDesc.gameObject.SetActive(true);
                itemName.text = item.ItemBase.Name;
                itemDesc.text = item.GenerateDescription();
                if (isRepurchase)
                {
                    DoubleInt repurchase = curStore.repurchaseItem[index].exchangeRate;
                    itemPrize.SetExchange(UIUtils.GetSpriteByPath("Sprites/Package/money"), repurchase.id0, UIUtils.GetSpriteByPath(item.ItemBase.IconPath), repurchase.id1, Module<Player>.Self.bag.Money >= repurchase.id0);
                }
                else
                {
                    var productsOnSale = curStore.productsOnSale[index];
                    StoreProductData refData = StoreProductData.GetRefData(productsOnSale.productId);
                    if (refData.IsMoneyBuy)
                    {
                        itemPrize.SetExchange(UIUtils.GetSpriteByPath("Sprites/Package/money"),
                            refData.exchangeRateData.id0, UIUtils.GetSpriteByPath(item.ItemBase.IconPath),
                            refData.exchangeRateData.id1, buySell.ModifiedBuyPrice(refData.exchangeRateData.id0, item.ItemDataId), refData.exchangeRateData.id1, Module<Player>.Self.bag.Money >= refData.exchangeRateData.id0);
                    }
                    else
                    {
                        // A temporary item is created from the currency id only to read its icon
                        // path.
                        ItemObject item1 = ItemObject.CreateItem(refData.currency_itemId);
                        Sprite sprite1 = UIUtils.GetSpriteByPath(item1.ItemBase.IconPath);
                        itemPrize.SetExchange(sprite1, refData.exchangeRateData.id0, UIUtils.GetSpriteByPath(item.ItemBase.IconPath), refData.exchangeRateData.id1, Module<Player>.Self.bag.GetItemCount(refData.currency_itemId) >= refData.exchangeRateData.id0);
                    }
                }
                itemPrize.gameObject.SetActive(true);
                slotInteract.SetKeyShow(0, false, false);
                slotInteract.SetKeyInfo(0, TextMgr.GetStr(100352));
                slotInteractBt.text = TextMgr.GetStr(100352);
            }
            else
            {
                itemRaw.gameObject.SetActive(false);
                itemName.gameObject.SetActive(false);
                itemDesc.gameObject.SetActive(false);
                itemPrize.gameObject.SetActive(false);
                slotInteract.SetKeyShow(0, false, false);
            }
            // Assigned after the panel update on both branches, so a null item also clears the
            // selection.
            curSelectItem = item;
            curSelectItemIndex = index;
        }

        /// <summary>
        /// On the first store selection, highlights in the bag and item bar are cleared so only one
        /// area shows a highlight.
        /// </summary>
        void StoreSelect(int index)
        {
            if (curSelectArea != SelectableBgArea.Store)
            {
                curSelectArea = SelectableBgArea.Store;
                ClearSelect(SelectableBgArea.Store);
            }
            FreshStoreInfo(index);
            FreshJoyPageState();
        }

        /// <summary>
        /// After a bag refresh, re-selects the same slot by global index so the info panel reflects
        /// the new contents.
        /// </summary>
        protected override void FreshItem(int page)
        {
            base.FreshItem(page);
            if (curSelectArea == SelectableBgArea.Bag)
            {
                BagSelect(packageGrid.curSelectBg + packageGrid.curPage * packageGrid.allIcons.Count);
            }
        }

        /// <summary>
        /// Joystick page hints appear only beside the area that page input will move: the store
        /// grid when it is selected, the package otherwise.
        /// </summary>
        void FreshJoyPageState()
        {
            if (curSelectArea == SelectableBgArea.Store)
            {
                storeJoyLeft.SetActive(true);
                storeJoyRight.SetActive(true);
                packageJoyLeft.SetActive(false);
                packageJoyRight.SetActive(false);
            }
            else
            {
                storeJoyLeft.SetActive(false);
                storeJoyRight.SetActive(false);
                packageJoyLeft.SetActive(true);
                packageJoyRight.SetActive(true);
            }
        }

        /// <summary>
        /// Bag-side info panel. For an accepted item, it shows the sell exchange when the player
        /// holds at least SellPrice.id1 units (id1 items for id0 money, plus buySell.SellPrice).
        /// Holding fewer shows LessThanMin, and unaccepted tags show Dislike. An empty locked slot
        /// above index 0 instead shows the unlock prompt and cost.
        /// </summary>
        public override void FreshItemInfo(ItemObject item, int index)
        {
            if (item != null)
            {
                itemRaw.gameObject.SetActive(true);
                itemPreObj.SetItem(item.ItemBase.ID);
                itemName.gameObject.SetActive(true);
                itemDesc.gameObject.SetActive(true);
                itemName.text = item.ItemBase.Name;
                itemDesc.text = item.GenerateDescription();

                if (curStore.CheckRepurchaseItemTag(item.ItemBase.RecycleTag))
                {
                    if (Module<Player>.Self.bag.GetItemCount(item.ItemDataId) >= item.ItemBase.SellPrice.id1)
                    {
                        itemPrize.SetExchange(UIUtils.GetSpriteByPath(item.ItemBase.IconPath), item.ItemBase.SellPrice.id1, UIUtils.GetSpriteByPath("Sprites/Package/money"), item.ItemBase.SellPrice.id0, item.ItemBase.SellPrice.id1, buySell.SellPrice(item));
                    }
                    else
                    {
                        itemPrize.SetInvalid(PrizeInvalidType.LessThanMin);
                    }
                }
                else
                {
                    itemPrize.SetInvalid(PrizeInvalidType.Dislike);
                }

                itemPrize.gameObject.SetActive(true);
                slotInteract.SetKeyShow(0, false, false);
            }
            else if (index > 0 && !Module<Player>.Self.bag.GetItems(BagIndex).IsSlotUnlocked(index))
            {
                itemRaw.gameObject.SetActive(false);
                itemName.gameObject.SetActive(true);
                itemDesc.gameObject.SetActive(true);
                itemName.text = TextMgr.GetStr(100312);
                itemDesc.text = string.Format(TextMgr.GetStr(100315), ItemBag.GetUnlockCostFinal(Module<Player>.Self.bag.GetUnlockCostMulti()));
                itemPrize.gameObject.SetActive(false);
                slotInteract.SetKeyShow(0, false, true, true);
                slotInteract.SetKeyInfo(0, TextMgr.GetStr(100313));
                slotInteractBt.text = TextMgr.GetStr(100313);
            }
            else
            {
                itemRaw.gameObject.SetActive(false);
                itemName.gameObject.SetActive(false);
                itemDesc.gameObject.SetActive(false);
                slotInteract.SetKeyShow(0, false, false);
                itemPrize.gameObject.SetActive(false);
            }
            curSelectItem = item;
            curSelectItemIndex = index;
        }
        /// <summary>
        /// Same exclusive-selection pattern as StoreSelect, before the base bag selection logic
        /// runs.
        /// </summary>
        protected override void BagSelect(int index)
        {
            if (curSelectArea != SelectableBgArea.Bag)
            {
                curSelectArea = SelectableBgArea.Bag;
                ClearSelect(SelectableBgArea.Bag);
            }
            base.BagSelect(index);
            FreshJoyPageState();
        }
        protected override void ItemBarSelect(int index)
        {
            if (curSelectArea != SelectableBgArea.Itembar)
            {
                curSelectArea = SelectableBgArea.Itembar;
                ClearSelect(SelectableBgArea.Itembar);
            }
            base.ItemBarSelect(index);
            FreshJoyPageState();
        }
        /// <summary>
        /// Clears the two areas other than the one given, leaving the newly selected area's
        /// highlight intact.
        /// </summary>
        void ClearSelect(SelectableBgArea area)
        {
            switch (area)
            {
                case SelectableBgArea.Bag:
                    playerItemBar.ClearSelect();
                    storeGrid.ClearSelect();
                    break;
                case SelectableBgArea.Itembar:
                    packageGrid.ClearSelect();
                    storeGrid.ClearSelect();
                    break;
                case SelectableBgArea.Store:
                    playerItemBar.ClearSelect();
                    packageGrid.ClearSelect();
                    break;
            }
        }
        public void PopUI()
        {
            UIStateMgr.Instance.PopState();
        }

        /// <summary>
        /// Page input turns the bag when the bag or item bar is selected. With the store selected,
        /// or nothing selected yet, it turns the store grid.
        /// </summary>
        protected override void ChangePage(object[] obj)
        {
            if (curSelectArea == SelectableBgArea.Bag || curSelectArea == SelectableBgArea.Itembar)
            {
                base.ChangePage(obj);
            }
            else
            {
                storePageTurning.TurnPage((int)obj[0] > 0);
            }
        }
        /// <summary>
        /// Moving items to the item bar is only allowed from the bag, not from the store grid.
        /// </summary>
        protected override void PackageToItembar(object[] o)
        {
            if (curSelectArea == SelectableBgArea.Bag)
            {
                base.PackageToItembar(o);
            }
        }
        /// <summary>
        /// Message handler for "UIOtherPackageEquip"; the payload is ignored.
        /// </summary>
        public void UseItem(object[] o)
        {
            UseItem();
        }
        /// <summary>
        /// Selling needs enabled recycle data, remaining recycle quota, at least SellPrice.id1
        /// units held and an accepted tag; each failure shows its own NPC line. The sell cap is the
        /// smallest of remaining quota, stack size and store money divided by unit price (integer).
        /// For example, quota 5, stack 20, money 300 and price 40 give min(5, 20, 7) = 5.
        /// </summary>
        void StartSell()
        {
            if (!enableStoreTab)
            {
                return;
            }
            int remainCount = curStore.GetRemainRecycleCount();
            bool recyclable = curStore.CheckRepurchaseItemTag(curSelectItem.ItemBase.RecycleTag);
            if (remainCount > 0)
            {
                if (Module<Player>.Self.bag.GetItemCount(curSelectItem.ItemDataId) >= curSelectItem.ItemBase.SellPrice.id1)
                {
                    if (recyclable)
                    {
                        StartBuySell();
                        int maxCount = Mathf.Min(remainCount, curSelectItem.Number, curStore.ownMoney / curSelectItem.ItemBase.SellPrice.id0);
                        if (maxCount > 0)
                        {
                            // The parameterless callback refreshes bag, store page and item bar
                            // and restores the UI selection. The int callback gets the sold count
                            // o, switches to the buy-back tab and deducts o * id0 from the store's
                            // money.
                            buySell.Show(false, maxCount, curSelectItem.ItemBase.SellPrice, curSelectItem, delegate ()
                            {
                                FreshCurpageItem();
                                FreshStore(storeGrid.curPage);
                                playerItemBar.FreshItem();

                                EndBuySell();
                            }, null, delegate (int o)
                            {
                                npcInfo.ShowDialog(curStore.storeData.GetSellDialog(true), 4);
                                storeTab.ChangeTabWithEvent(1);

                                curStore.ownMoney -= o * curSelectItem.ItemBase.SellPrice.id0;
                            }, Module<Player>.Self.bag.Money);
                        }
                        else
                        {
                            npcInfo.ShowDialog(TextMgr.GetStr(260082), 4);
                        }
                    }
                    else
                    {
                        npcInfo.ShowDialog(curStore.storeData.GetDislikeDialog(), 4);
                    }
                }
                else
                {
                    npcInfo.ShowDialog(string.Format(TextMgr.GetStr(260081), curSelectItem.ItemBase.SellPrice.id1), 4);
                }
            }
            else
            {
                npcInfo.ShowDialog(curStore.storeData.GetSellDialog(false), 4);
            }
        }
        /// <summary>
        /// Works out the exchange rate, currency and the player's holdings for the selected entry,
        /// validating the index against the list in use. Buy-back and money products are paid in
        /// bag money with currency_id 0. Money products use the item's base BuyPrice for one unit;
        /// other products use their stored rate and the player's count of the currency item.
        /// </summary>
        void StartBuy()
        {
            DoubleInt exchange;
            int currency_id;
            int player_own_currency_count;
            if (isRepurchase)
            {
                currency_id = 0;
                if (curSelectItemIndex < 0 || curSelectItemIndex >= curStore.repurchaseItem.Count)
                {
                    Debug.LogError("StoreUI Unexpected Index");
                    return;
                }
                exchange = curStore.repurchaseItem[curSelectItemIndex].exchangeRate;
                player_own_currency_count = Module<Player>.Self.bag.Money;
            }
            else
            {
                if (curSelectItemIndex < 0 || curSelectItemIndex >= curStore.productsOnSale.Count)
                {
                    Debug.LogError("StoreUI Unexpected Index");
                    return;
                }
                StoreProductData productData = StoreProductData.GetRefData(curStore.productsOnSale[curSelectItemIndex].productId);
                currency_id = productData.currency_itemId;

                if (productData.IsMoneyBuy)
                {
                    ItemObject itemObj = ItemObject.CreateItem(productData.itemId);
                    exchange = new DoubleInt(itemObj.ItemBase.BuyPrice, 1);
                    player_own_currency_count = Module<Player>.Self.bag.Money;
                }
                else
                {
                    exchange = productData.exchangeRateData;
                    player_own_currency_count = Module<Player>.Self.bag.GetItemCount(currency_id);
                }
            }
            // Out-of-stock products get the sold-out NPC line; buy-back entries skip this check.
            if (!isRepurchase && curSelectItem.Number <= 0)
            {
                npcInfo.ShowDialog(curStore.storeData.GetBuyDialog(false), 4);
            }
            else
            {
                StartBuySell();
                // The buy cap is stock divided by items per lot, so 10 in stock at 3 per lot
                // allows 3 lots. The int callback adds o * id0 to the store's money only for
                // buy-back and money products, since currency-item purchases pay the store no
                // money.
                buySell.Show(true, curSelectItem.Number / exchange.id1, exchange, curSelectItem, delegate ()
                {
                    FreshCurpageItem();
                    FreshStore(storeGrid.curPage);
                    playerItemBar.FreshItem();

                    EndBuySell();
                }, null, delegate (int o)
                {
                    if (!isRepurchase)
                    {
                        StoreProductData productData = StoreProductData.GetRefData(curStore.productsOnSale[curSelectItemIndex].productId);
                        npcInfo.ShowDialog(curStore.storeData.GetBuyDialog(true), 4);
                        if (productData.IsMoneyBuy)
                        {
                            curStore.ownMoney += (o * exchange.id0);
                        }
                    }
                    else
                    {
                        curStore.ownMoney += (o * exchange.id0);
                    }

                }, player_own_currency_count, currency_id);
            }
        }

        /// <summary>
        /// Interact button or message entry point. InteractBt runs first. A selected item is then
        /// bought if it is in the store, or sold or refused otherwise. An empty locked bag slot
        /// triggers UnlockRow.
        /// </summary>
        public void UseItem()
        {
            InteractBt();
            if (curSelectItem != null)
            {
                if (curSelectArea == SelectableBgArea.Store)
                {
                    StartBuy();
                }
                else
                {
                    if (curSelectItem.ItemBase.CanSell)
                    {
                        StartSell();
                    }
                    else
                    {
                        UIUtils.ShowTipsMode2(TextMgr.GetStr(100538), Color.white, 1.5f);
                    }
                }
            }
            else if (curSelectArea == SelectableBgArea.Bag && !Module<Player>.Self.bag.GetItems(bagIndex).IsSlotUnlocked(curSelectItemIndex))
            {
                UnlockRow();
            }
        }
        /// <summary>
        /// Remembers the UI element selected before the dialog opens; repeated calls keep the first
        /// saved element.
        /// </summary>
        void StartBuySell()
        {
            if (startBuySell)
            {
                return;
            }
            startBuySell = true;
            buySellLastSelect = EventSystem.current.currentSelectedGameObject;
        }
        /// <summary>
        /// Restores the first-select setup, then puts focus back on the element saved by
        /// StartBuySell.
        /// </summary>
        void EndBuySell()
        {
            if (!startBuySell)
            {
                return;
            }
            startBuySell = false;
            GetComponent<UguiSetFirstSelect>().SetFirstToEventSystem();
            EventSystem.current.SetSelectedGameObject(buySellLastSelect);
        }
        /// <summary>
        /// Starts moving an item between bag and item bar. The store panel is hidden and made
        /// non-interactable. The source icon is disabled on its page and the source is recorded in
        /// exchangeHelper. With the store or nothing selected, AreaTranslate returns Max and no
        /// exchange starts.
        /// </summary>
        protected override void ExchangeSelectStart()
        {
            isExchanging = true;

            PackageItemExchangeHelper.Area area = AreaTranslate(curSelectArea);
            if (area != PackageItemExchangeHelper.Area.Max)
            {
                storeCanvasGroup.interactable = false;
                storeCanvasGroup.alpha = 0;

                switch (curSelectArea)
                {
                    case SelectableBgArea.Bag:
                        packageGrid.allIcons[curSelectItemIndex - packageGrid.allIcons.Count * packageGrid.curPage].Disable();
                        break;
                    case SelectableBgArea.Itembar:
                        playerItemBar.DisableSlot(curSelectItemIndex);
                        break;
                }
                exchangeHelper.SetFromInfo(area, curSelectItemIndex, bagIndex);
                base.ExchangeSelectStart();
            }
        }

        /// <summary>
        /// Keeps the source icon disabled after a bag redraw, but only when the source sits on the
        /// visible page. For example, fromIndex 27 with 12 icons is page 2, icon 3.
        /// </summary>
        protected override void ExchangIconRecheck()
        {
            switch (curSelectArea)
            {
                case SelectableBgArea.Bag:
                    if (exchangeHelper.fromIndex / packageGrid.allIcons.Count == packageGrid.curPage)
                    {
                        packageGrid.allIcons[exchangeHelper.fromIndex - packageGrid.allIcons.Count * packageGrid.curPage].Disable();
                    }
                    break;
            }
        }
        /// <summary>
        /// Confirming onto a locked package slot returns early, before the swap, the store panel
        /// restore and the base end call. In every other case, when the area maps to something
        /// other than Max, the panel is shown again and the swap runs only if doExchange is set.
        /// </summary>
        protected override void ExchangeSelectEnd(bool doExchange)
        {
            isExchanging = false;

            PackageItemExchangeHelper.Area area = AreaTranslate(curSelectArea);
            if (AreaTranslate(curSelectArea) != PackageItemExchangeHelper.Area.Max)
            {
                if (doExchange && area == PackageItemExchangeHelper.Area.Package && !Module<Player>.Self.bag.GetItems(bagIndex).IsSlotUnlocked(curSelectItemIndex))
                {
                    return;
                }

                storeCanvasGroup.interactable = true;
                storeCanvasGroup.alpha = 1;

                if (doExchange)
                {
                    exchangeHelper.Exchange(area, curSelectItemIndex, bagIndex);
                }
                base.ExchangeSelectEnd(doExchange);
            }
        }
        /// <summary>
        /// Maps selection areas to the exchange helper's areas; the store and none map to Max,
        /// which the exchange methods treat as not exchangeable.
        /// </summary>
        PackageItemExchangeHelper.Area AreaTranslate(SelectableBgArea area)
        {
            switch (area)
            {
                case SelectableBgArea.Bag:
                    return PackageItemExchangeHelper.Area.Package;
                case SelectableBgArea.Itembar:
                    return PackageItemExchangeHelper.Area.Itembar;
                case SelectableBgArea.Store:
                default:
                    return PackageItemExchangeHelper.Area.Max;
            }
        }
    }
}

/*
 * Runs an inventory screen that shows one bag of the player's items as a paged icon grid beside
 * the player's item bar. Selecting an icon fills the info panel and sets the exchange target.
 * Dragging an icon onto an item bar slot or another grid cell merges stacks of the same item or
 * swaps them. Split, sort, unlock and quick-move actions arrive from grid events or named
 * messages, change the player's bag data, and then redraw the grid and the item bar. Start wires
 * grid and page-turn events once, while OnEnable and OnDisable pair the message subscriptions, the
 * preview camera and the exchange input mode.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Cyrivan.ItemSystem;
using Cyrivan.UISystemNs.Grid;
using Cyrivan.UISystemNs.UIBase.KeyHint;

namespace Cyrivan.UISystemNs.MainMenu.PackageUI
{
    /// <summary>
    /// The base class handles paging, dragging, splitting and the info panel. Subclasses plug in
    /// through the virtual members, such as InitExchangeHelper, InteractBt, ExtraBagIconSet and
    /// PackageFreshOnTurningEnd.
    /// </summary>
    public abstract class PackageUIBase : MonoBehaviour
    {
        public PlayerItemBarCtr playerItemBar;

        /// <summary>
        /// Visible grid. Its icons are reused on every page, so icon i on page p shows bag index p
        /// * icon count + i. With 20 icons, icon 3 on page 2 is index 43.
        /// </summary>
        public GridPage packageGrid;
        /// <summary>
        /// Second grid that holds the incoming page while a page turn animates. TurningEnd copies
        /// its page number back into packageGrid.
        /// </summary>
        public GridPage packageGridNext;
        [SerializeField] protected Image dragItem;
        [SerializeField] protected Image exchangeItem;
        [SerializeField] protected Collider2D dragItemCol;

        [SerializeField] protected Sprite lockIcon;

        [SerializeField] protected TMPro.TextMeshProUGUI money;
        [SerializeField] protected TMPro.TextMeshProUGUI itemName;
        [SerializeField] protected TMPro.TextMeshProUGUI itemDesc;
        [SerializeField] protected TMPro.TextMeshProUGUI slotInteractBt;
        [SerializeField] protected Scrollbar infoScrollBar;
        [SerializeField] protected RectTransform infoViewRect;
        [SerializeField] protected RectTransform infoContentRect;

        [SerializeField] protected UIKeyHintCtr slotInteract;
        [SerializeField] protected UIKeyHintCtr keyHint;
        [SerializeField] protected UIKeyHintCtr keyHintExchange;

        [SerializeField] private GameObject NextPageButton;
        [SerializeField] private GameObject PreviousPageButton;

        /// <summary>
        /// Set by every FreshItemInfo call, including null for empty, locked or out-of-range slots.
        /// The index is a bag-wide index after a grid selection but an item bar slot index after
        /// ItemBarSelect.
        /// </summary>
        protected ItemObject curSelectItem;
        protected int curSelectItemIndex;

        /// <summary>
        /// Split dialog, instantiated on first use by ShowSplitWindow and reused after that.
        /// </summary>
        private GameObject splitWindow;
        [SerializeField] protected RawImage itemRaw;
        protected ItemPreviewCam itemPreObj;

        [SerializeField] protected UIBase.UIPageTurning bagPageTurning;
        [SerializeField] protected PackageToItembarSelector ptiSelector;
        [SerializeField] protected PackageUIExchangePrize itemPrize;

        /// <summary>
        /// True between TurningStart and TurningEnd. CheckBagPage refuses new turns in that window,
        /// so packageGridNext is not redrawn during a tween.
        /// </summary>
        protected bool pageTweening;

        protected bool isDraging;
        /// <summary>
        /// Bag-wide index of the dragged item, used by Update and DragBegin to finish the current
        /// drag.
        /// </summary>
        protected int dragingIndex;

        protected int bagIndex;

        /// <summary>
        /// Set by ExchangeSelectStart and cleared by ExchangeSelectEnd, which keeps the
        /// input-solution push and pop paired.
        /// </summary>
        protected bool exchangeStarted = false;

        [SerializeField] protected List<CanvasGroup> gridCanvasGroups;

        protected PackageItemExchangeHelper exchangeHelper;
        protected RectTransform exchangeRectTarget;

        /// <summary>
        /// Toggled by the split-mode message. While it is true, a click on a bag icon or an item
        /// bar icon opens the split dialog.
        /// </summary>
        protected bool IsSplitMode;

        protected bool isExchanging;

        //Tab switch
        [SerializeField] protected UIBase.UITabTween bagTab;

        //Base
        protected Cyrivan.ItemSystem.ItemObject GetItemObj(int index)
        {
            return Cyrivan.ModuleNs.Module<Player>.Self.bag.GetItem(bagIndex, index);
        }

        protected Cyrivan.ItemSystem.TableSlot GetTableSlotObj(int index)
        {
            return Cyrivan.ModuleNs.Module<Player>.Self.bag.GetTableSlot(bagIndex, index);
        }

        protected int GetTableSize()
        {
            return Cyrivan.ModuleNs.Module<Player>.Self.bag.GetTableSize(bagIndex);
        }

        public int BagIndex
        {
            get { return bagIndex; }
        }

        protected virtual void Start()
        {
            // Draws page 0 before the grid events are wired. These subscriptions stay for the
            // component's lifetime, because OnDisable does not remove them.
            FreshItem(0);
            bagPageTurning.OnPageTurningStart += TurningStart;
            bagPageTurning.OnPageTurningEnd += TurningEnd;
            // Lets the page-turning component ask whether a turn in a direction is allowed before
            // it starts animating.
            bagPageTurning.checkPage = CheckBagPage;

            packageGrid.OnDragBegin += DragBegin;
            packageGrid.OnDrag += Drag;
            packageGrid.OnDragEnd += DragEnd;
            packageGrid.OnSelectIcon += BagSelect;
            packageGrid.OnClick += BagClick;
            playerItemBar.onUnequip += OnUnequipItembar;
            playerItemBar.OnSelectIcon += ItemBarSelect;
            playerItemBar.OnLeftClick += ItemBarLeftClick;

            money.text = Cyrivan.ModuleNs.Module<Player>.Self.bag.Money.ToString();
        }

        protected void ItemBarLeftClick(int obj = -1)
        {
            if (IsSplitMode)
            { ItemBarSplit(); }
        }

        /// <summary>
        /// Both click handlers act only in split mode, and they ignore the clicked index in favour
        /// of curSelectItem.
        /// </summary>
        protected void BagClick(int obj = -1)
        {
            if (IsSplitMode)
            { BagSplit(); }
        }

        protected void BagSplit()
        {
            // A stack of one cannot be split, so the dialog opens only for two or more units.
            if (curSelectItem != null && curSelectItem.Number > 1)
            {
                // The chosen amount becomes a new stack, and the original is reduced only if the
                // bag accepted that stack, so a failed add leaves the counts as they were. For
                // example, 10 units with 4 chosen and accepted gives a new stack of 4 and leaves 6
                // in the original.
                Action<int> Confirm = (int num) =>
                {
                    ItemObject splitedItem = ItemObject.CreateItem(curSelectItem.ItemDataId, num);
                    if (Cyrivan.ModuleNs.Module<Player>.Self.bag.AddItemFromSplit(splitedItem))
                    {
                        curSelectItem.ChangeNumber(-num);
                        FreshCurpageItem();
                        playerItemBar.FreshItem();
                    }
                };
                ShowSplitWindow(curSelectItem, Confirm, null);
            }
        }

        protected void ItemBarSplit()
        {
            if (curSelectItem != null && curSelectItem.Number > 1)
            {
                Action<int> Confirm = (int num) =>
                {
                    ItemObject splitedItem = ItemObject.CreateItem(curSelectItem.ItemDataId, num);
                    // Same as BagSplit apart from the extra true argument passed to
                    // AddItemFromSplit.
                    if (Cyrivan.ModuleNs.Module<Player>.Self.bag.AddItemFromSplit(splitedItem, true))
                    {
                        curSelectItem.ChangeNumber(-num);
                        FreshCurpageItem();
                        playerItemBar.FreshItem();
                    }
                };
                ShowSplitWindow(curSelectItem, Confirm, null);
            }
        }

        protected void ShowSplitWindow(ItemObject item, Action<int> Confirm, Action EndDelete)
        {
            if (splitWindow == null)
            {
                splitWindow = GameUtils.AddChild(gameObject, Resources.Load<GameObject>("Prefabs/ItemSplit"));
            }
            // The upper bound passed is Number - 1, so at least one unit stays in the source
            // stack: a stack of 5 can give away at most 4.
            splitWindow.GetComponent<PackageItemDelete>().Show(Confirm, EndDelete, item.Number -1, item, null);
        }

        protected virtual void BagMiddleClick(object[] obj)
        {
            // Message form of the quick move. It acts on the current selection, not on the message
            // arguments.
            BagMiddleClick(curSelectItemIndex);
        }

        protected virtual void OnEnable()
        {
            // Split mode is cleared each time the screen is enabled.
            IsSplitMode = false;

            InitExchangeHelper();

            // A new preview camera is spawned on each enable and destroyed in OnDisable. It is
            // placed at x = 10000, far from the world origin.
            itemPreObj = GameUtils.AddChild(null, "Prefabs/ItemPreviewCam").GetComponent<ItemPreviewCam>();
            itemPreObj.transform.position = new Vector3(10000f, 0, 0);
            FreshItem(0);
            money.text = Cyrivan.ModuleNs.Module<Player>.Self.bag.Money.ToString();
            slotInteract.SetKeyShow(0,false, curSelectItem != null, curSelectItem != null, curSelectItem != null);
            // OnDisable removes each of these ten subscriptions. A handler added here must also be
            // removed there, or it keeps firing while the screen is disabled.
            Cyrivan.MessageSystem.MessageManager.Instance.Subscribe("UIOtherPackageInteract", InteractBt);
            Cyrivan.MessageSystem.MessageManager.Instance.Subscribe("UIOtherPackageToItembar", ExchangeStart);
            Cyrivan.MessageSystem.MessageManager.Instance.Subscribe("UIOtherPackageExchange", ExchangeEnd);
            Cyrivan.MessageSystem.MessageManager.Instance.Subscribe("UIOtherPackageToItembarFast", BagMiddleClick);
            Cyrivan.MessageSystem.MessageManager.Instance.Subscribe("UIBaseLowerTab", ChangeBagTab);
            Cyrivan.MessageSystem.MessageManager.Instance.Subscribe("UIOtherPackageSort", Sort);
            Cyrivan.MessageSystem.MessageManager.Instance.Subscribe("UIBasePage", ChangePage);
            Cyrivan.MessageSystem.MessageManager.Instance.Subscribe("UIOtherPackageInfoSlide", InfoSlide);
            Cyrivan.MessageSystem.MessageManager.Instance.Subscribe("UIOtherPackageSplitMouse", MouseSplitMode);
            Cyrivan.MessageSystem.MessageManager.Instance.Subscribe("UIOtherPackageSplitJoy", SplitByJoystick);
            Singleton<Cyrivan.InputSolutionNs.InputDeviceDetector>.Instance.OnDeviceChanged += OnInputChange;
            // The first selection is deferred to a coroutine, so it happens a frame after
            // enabling.
            StartCoroutine(SelectFirst());
        }

        protected virtual void SplitByJoystick(object[] obj) { }

        private void MouseSplitMode(object[] obj)
        {
            IsSplitMode = (bool)obj[0];
        }

        private void InfoSlide(object[] obj)
        {
            // The scroll step scales with the ratio of content height to view height. For example,
            // input y = 1 with content 1000 and view 250 raises the value by 1 * 0.05 * 4 = 0.2.
            infoScrollBar.value += ((Vector2)obj[0]).y * 0.05f * infoContentRect.rect.height / infoViewRect.rect.height;
        }

        protected virtual void ChangePage(object[] obj)
        {
            // A positive argument turns forward, and zero or a negative argument turns back.
            bagPageTurning.TurnPage((int)obj[0] > 0);
        }

        protected virtual void Sort(object[] obj)
        {
            SortPackage();
        }

        System.Collections.IEnumerator SelectFirst()
        {
            // Waits one frame before asking UguiSetFirstSelect to pick the first selectable
            // element.
            yield return null;
            GetComponent<UguiSetFirstSelect>().SelectFirst(true);
        }

        private void OnInputChange(Cyrivan.InputSolutionNs.InputDevice device)
        {
            // Switching away from mouse and keyboard cancels a running exchange without applying
            // it.
            if (device != Cyrivan.InputSolutionNs.InputDevice.MouseKeyboard && exchangeStarted)
            {
                ExchangeSelectEnd(false);
            }
        }

        protected virtual void InitExchangeHelper()
        {
            // The base helper is built with null, and subclasses override this to build their own.
            exchangeHelper = new PackageItemExchangeHelper(null);
        }

        protected void ExchangeStart(object[] objs)
        {
            // Ignored while an exchange or a drag is already in progress.
            if (!exchangeStarted && !isDraging)
            {
                ExchangeSelectStart();
                // If the helper has no source item, the mode closes at once, which also pops the
                // input solution pushed in ExchangeSelectStart.
                if (exchangeHelper.FromItem == null)
                { ExchangeSelectEnd(false); }
            }
        }

        protected void ExchangeEnd(object[] objs)
        {
            if (exchangeStarted)
            {
                // The first message argument says whether to apply the exchange. This base
                // ExchangeSelectEnd only restores the UI, so the flag matters only to overrides.
                ExchangeSelectEnd((bool)objs[0]);
            }
        }

        protected virtual void ExchangeSelectStart()
        {
            slotInteract.gameObject.SetActive(false);
            keyHint.gameObject.SetActive(false);
            keyHintExchange.gameObject.SetActive(true);
            // The ends of an exchange in this class (message, device change, disable, empty
            // source) all go through ExchangeSelectEnd, which pops this entry.
            Cyrivan.ModuleNs.Module<Cyrivan.InputSolutionNs.InputSolutionModule>.Self.Push(Cyrivan.InputSolutionNs.SolutionType.PackageUI_Exchange);
            exchangeItem.gameObject.SetActive(true);
            exchangeStarted = true;

            for (int i = 0; i < gridCanvasGroups.Count; i++)
            {
                // Grids are dimmed to half opacity while a target is chosen, and ExchangeSelectEnd
                // restores full opacity.
                gridCanvasGroups[i].alpha = 0.5f;
            }
            FreshExchangePreviewIcon();
        }

        protected virtual void ExchangeSelectEnd(bool doExchange)
        {
            slotInteract.gameObject.SetActive(true);
            keyHint.gameObject.SetActive(true);
            keyHintExchange.gameObject.SetActive(false);
            Cyrivan.ModuleNs.Module<Cyrivan.InputSolutionNs.InputSolutionModule>.Self.Pop();
            exchangeItem.gameObject.SetActive(false);
            exchangeStarted = false;
            for (int i = 0; i < gridCanvasGroups.Count; i++)
            {
                gridCanvasGroups[i].alpha = 1;
            }
            // Both views are redrawn, because an override may have moved items between them.
            FreshCurpageItem();
            playerItemBar.FreshItem();
        }

        protected virtual void FreshExchangePreviewIcon()
        {
            // Returns early outside exchange mode or when there is no source item, so the
            // selection handlers can call it without checks.
            if (!exchangeStarted|| exchangeHelper.FromItem == null)
            { return; }
            exchangeItem.sprite = UIUtils.GetSpriteByPath(exchangeHelper.FromItem.ItemBase.IconPath);
            // Moving the icon under the target's parent as the last sibling draws it above its
            // neighbours. It is then placed half the target's height above the target's local
            // position.
            exchangeItem.transform.SetParent(exchangeRectTarget.parent);
            exchangeItem.transform.SetAsLastSibling();
            exchangeItem.transform.localPosition = exchangeRectTarget.localPosition + new Vector3(0, exchangeRectTarget.sizeDelta.y / 2);
        }

        private void ChangeBagTab(object[] obj)
        {
        }

        void InteractBt(object[] obj)
        {
            InteractBt();
        }

        public virtual void InteractBt()
        {
            // The base action only plays a sound effect, and subclasses override it to give the
            // slot button its action.
            Cyrivan.ModuleNs.Module<Cyrivan.AudioNs.AudioModule>.Self.PlayEffect2D(68);
        }

        protected void UnlockRow()
        {
            // Always asks about a single row. The confirm callback unlocks the row and redraws,
            // and the dialog text includes the gold cost.
            if (Cyrivan.ModuleNs.Module<Player>.Self.bag.CanUnlockSlotByRow(1))
            {
                Action Confirm = () => {
                    Cyrivan.ModuleNs.Module<Player>.Self.bag.UnlockSlotByRow(1);
                    FreshCurpageItem();
                };
                string desc = TextMgr.GetStr(100140) + TextMgr.GetStr(100141) + string.Format(TextMgr.GetStr(100315), Cyrivan.ModuleNs.Module<Player>.Self.bag.GetUnlockSlotByRowGold(1));
                // The array is the dialog's argument list: the confirm action, three nulls, the
                // text and false.
                Cyrivan.MessageSystem.MessageManager.Instance.Dispatch("ChoiceTipsUI", new object[] { Confirm, null, null, null, desc,false }, Cyrivan.MessageSystem.DispatchType.IMME, 2);
            }
            else
            { UIUtils.ShowTips(0, TextMgr.GetStr(100129)); }
        }

        protected virtual void PackageToItembar(object[] o)
        {
            if (ptiSelector == null)
            { return; }
            // Records the UI element that had focus before the item bar selector takes over.
            ptiSelector.SetLastSelect(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject);
            ptiSelector.StartSelect(curSelectItem, curSelectItemIndex);
        }

        protected virtual void BagMiddleClick(int index)
        {

            // Moves the item into the first free item bar slot. With no free slot nothing moves,
            // but both views are still redrawn.
            List<int> free = Cyrivan.ModuleNs.Module<Player>.Self.bag.itemBar.GetFree();
            if (free.Count > 0)
            { Cyrivan.ModuleNs.Module<Player>.Self.bag.BagExchangeItemBar(free[0], index, bagIndex); }
            FreshCurpageItem();
            playerItemBar.FreshItem();
        }

        protected virtual void BagSelect(int index)
        {
            FreshItemInfo(index);
            // Converts the bag-wide index into the reused icon's position. Index 25 on page 1 of a
            // 20-icon grid is icon 5.
            exchangeRectTarget = packageGrid.allIcons[index - packageGrid.allIcons.Count * packageGrid.curPage].transform as RectTransform;
            FreshExchangePreviewIcon();
        }

        protected virtual void ItemBarSelect(int index)
        {
            // The item is read straight from itemBarItems, so index here is an item bar slot, not
            // a bag index.
            FreshItemInfo(Cyrivan.ModuleNs.Module<Player>.Self.bag.itemBar.itemBarItems[index], index);
            exchangeRectTarget = playerItemBar.GetSlotRectTrans(index);
            FreshExchangePreviewIcon();
        }

        protected void OnUnequipItembar()
        {
            // Redraws the page that is already shown instead of jumping back to page 0.
            FreshItem(packageGrid.curPage);
        }

        protected void FreshItemInfo(int index)
        {
            // Indexes past the table take the null path and never reach GetItemObj.
            if (index >= GetTableSize())
            { FreshItemInfo(null, index); }
            else
            { FreshItemInfo(GetItemObj(index), index); }
        }

        public virtual void FreshItemInfo(ItemObject item, int index)
        {
            // Three cases. An item shows its preview, name, description, sale value and slot
            // action. An empty locked slot shows the unlock cost. Anything else hides the panel.
            if (item != null)
            {
                itemRaw.gameObject.SetActive(true);
                itemPreObj.SetItem(item.ItemBase.ID);

                itemName.gameObject.SetActive(true);
                itemDesc.gameObject.SetActive(true);

                itemName.text = item.ItemBase.Name;
                itemDesc.text = item.GenerateDescription(ItemObject.ColorBgType.Dark);

                slotInteract.SetKeyShow(0, false, true, true, true);

                slotInteract.SetKeyInfo(0, TextMgr.GetStr(100316));
                slotInteractBt.text = TextMgr.GetStr(100316);

                // Of the sale price pair, id1 is shown next to the item's own icon and id0 next to
                // the money icon.
                itemPrize.SetExchange(UIUtils.GetSpriteByPath(item.ItemBase.IconPath), item.ItemBase.SellPrice.id1, UIUtils.GetSpriteByPath("Sprites/Package/money"), item.ItemBase.SellPrice.id0);
                itemPrize.gameObject.SetActive(true);
            }
            else if (index >= 0 && !Cyrivan.ModuleNs.Module<Player>.Self.bag.GetItems(BagIndex).IsSlotUnlocked(index))
            {
                // Empty but locked slot. A negative index skips this branch and clears the panel.
                itemRaw.gameObject.SetActive(false);
                itemName.gameObject.SetActive(true);
                itemDesc.gameObject.SetActive(true);
                itemName.text = TextMgr.GetStr(100312);
                // The cost comes from the bag's unlock multiplier, passed through
                // ItemBag.GetUnlockCostFinal.
                itemDesc.text = string.Format(TextMgr.GetStr(100315), ItemBag.GetUnlockCostFinal(Cyrivan.ModuleNs.Module<Player>.Self.bag.GetUnlockCostMulti()));

                slotInteract.SetKeyShow(0, false, true, true, true);

                slotInteract.SetKeyInfo(0, TextMgr.GetStr(100313));
                slotInteractBt.text = TextMgr.GetStr(100313);
                itemPrize.gameObject.SetActive(false);
            }
            else
            {
                itemRaw.gameObject.SetActive(false);
                itemName.gameObject.SetActive(false);
                itemDesc.gameObject.SetActive(false);

                slotInteract.SetKeyShow(0, false, false, false, false);
                itemPrize.gameObject.SetActive(false);
            }
            // Stored in every branch, so a null selection means the slot is empty, locked or out
            // of range.
            curSelectItem = item;
            curSelectItemIndex = index;
        }

        public virtual void DeleteItem()
        {
            // Removes one unit from the selected stack, then refreshes the info panel at the same
            // index so it shows the slot's new state.
            Cyrivan.ModuleNs.Module<Player>.Self.bag.GetItems(bagIndex).RemoveItem(curSelectItem, 1);
            FreshCurpageItem();
            playerItemBar.FreshItem();
            FreshItemInfo(curSelectItemIndex);
        }

        public void FreshCurpageItem()
        {
            FreshItem(packageGrid.curPage);
        }

        public void FreshBagIndex(int index)
        {
            UguiSetFirstSelect component = GetComponent<UguiSetFirstSelect>();
            // Clears the selection before the bag and page are reset.
            if (component != null)
            { component.SelectFirst(false); }
            bagIndex = 0;
            FreshItem(0);
        }
        protected virtual void FreshItem(int page)
        {
            // Money is rewritten on every redraw, so any redraw also shows a changed balance.
            money.text = Cyrivan.ModuleNs.Module<Player>.Self.bag.Money.ToString();
            SetBagIcon(packageGrid, page);
        }

        protected void DragBegin(int index)
        {
            // Only occupied slots inside the table can be dragged, and not while isExchanging is
            // set.
            if (index >= GetTableSize() || GetItemObj(index) == null || isExchanging)
            { return; }

            // A second drag start first finishes the previous drag at its own index, so only one
            // item is carried at a time.
            if (isDraging) { DragEnd(dragingIndex); }
            isDraging = true;
            dragingIndex = index;
            dragItem.gameObject.SetActive(true);
            dragItem.sprite = (packageGrid.allIcons[index - packageGrid.allIcons.Count * packageGrid.curPage] as GridIcon).clickIcon.sprite;
            dragItem.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = GetItemObj(index).Number.ToString();

            // The source icon is disabled so the item looks lifted out, and DragEnd enables it
            // again if the drop finds no target.
            packageGrid.allIcons[index - packageGrid.allIcons.Count * packageGrid.curPage].Disable();
        }

        protected void Drag(int index)
        {
            if (index >= GetTableSize() || GetItemObj(index) == null || !isDraging)
            { return; }

            // Follows the mouse through the UI camera, with z set to 0.
            Vector3 pos = UIStateComm.Instance.UICam.ScreenToWorldPoint(Input.mousePosition);
            dragItem.transform.position = new Vector3(pos.x, pos.y, 0);
        }

        protected virtual void DragEnd(int index)
        {
            if (index >= GetTableSize() || GetItemObj(index) == null || !isDraging)
            { return; }
            isDraging = false;
            // The item bar is tested before the grid cells, so a drop touching both goes to the
            // item bar.
            if (CheckItemBar(index))
            {
                FreshItem(packageGrid.curPage);
                playerItemBar.FreshItem();
            }
            else if (CheckSlotChange(index))
            {
                FreshItem(packageGrid.curPage);
            }
            else
            {
                // No valid target: the source icon is shown again and the item stays where it was.
                packageGrid.allIcons[index - packageGrid.allIcons.Count * packageGrid.curPage].Enable();
            }
            dragItem.gameObject.SetActive(false);
        }

        //drag to iteambar
        protected bool CheckItemBar(int index)
        {
            // i serves as both the collider position and the item bar slot index, so the two lists
            // must line up.
            List<Collider2D> cols = playerItemBar.GetAllColliders();
            for (int i = 0; i < cols.Count; i++)
            {
                // The first overlapping slot in list order wins, even when the drag icon touches
                // several.
                if (dragItemCol.bounds.Intersects(cols[i].bounds))
                {
                    ItemObject item1 = Cyrivan.ModuleNs.Module<Player>.Self.bag.GetItems(BagIndex).GetItemObj(index);
                    ItemObject item2 = Cyrivan.ModuleNs.Module<Player>.Self.bag.itemBar.itemBarItems[i];
                    // The same item with room left is merged. Otherwise BagExchangeItemBar swaps
                    // the two, and an empty target slot also takes this path.
                    if (item2 != null && item1.ItemBase.ID == item2.ItemBase.ID && item2.RemainCapacity() != 0)
                    {
                        int remaincapacity = item2.RemainCapacity();
                        // For example, 3 units onto a stack with room for 5 moves all 3 and
                        // removes the source. 7 units move 5 and leave 2 in the bag.
                        if (item1.Number <= remaincapacity)
                        {
                            item2.ChangeNumber(item1.Number);
                            Cyrivan.ModuleNs.Module<Player>.Self.bag.GetItems(BagIndex).RemoveItem(item1, item1.Number);
                        }
                        else
                        {
                            item2.ChangeNumber(remaincapacity);
                            item1.ChangeNumber(-remaincapacity);
                        }
                    }
                    else { Cyrivan.ModuleNs.Module<Player>.Self.bag.BagExchangeItemBar(i, index, bagIndex); }
                    // Highlights the item bar slot that received the drop.
                    playerItemBar.SelectBgDirect(i);
                    return true;
                }
            }
            return false;
        }

        public virtual void SortPackage()
        {
            // Only the bag table is sorted, but the item bar is redrawn as well.
            Cyrivan.ModuleNs.Module<Player>.Self.bag.SortTable(bagIndex);
            FreshCurpageItem();
            playerItemBar.FreshItem();
            Cyrivan.ModuleNs.Module<Cyrivan.AudioNs.AudioModule>.Self.PlayEffect2D(68);
        }

        protected virtual bool CheckSlotChange(int index)
        {
            int different = -1;
            float distance = -1;
            // Among the overlapping icons, excluding the dragged item's own, the one whose centre
            // is nearest the drag icon is chosen.
            for (int i = 0; i < packageGrid.allIcons.Count; i++)
            {
                if (index - packageGrid.allIcons.Count * packageGrid.curPage == i)
                { continue; }
                if (dragItemCol.bounds.Intersects(packageGrid.allIcons[i].GetComponent<Collider2D>().bounds))
                {
                    float tempDis = Vector3.Distance(dragItemCol.transform.position, packageGrid.allIcons[i].transform.position);
                    // A negative value of different means there is no candidate yet, so the first
                    // overlap is always taken.
                    if (different < 0 || tempDis < distance)
                    {
                        different = i;
                        distance = tempDis;
                    }
                }
            }
            if (different < 0)
            { return false; }

            // Converts the icon position back to a bag index: icon 4 on page 2 of a 20-icon grid
            // is index 44.
            int otherIndex = different + packageGrid.curPage * packageGrid.allIcons.Count;
            ItemObject item1 = Cyrivan.ModuleNs.Module<Player>.Self.bag.GetItems(BagIndex).GetItemObj(index);
            ItemObject item2 = Cyrivan.ModuleNs.Module<Player>.Self.bag.GetItems(BagIndex).GetItemObj(otherIndex);
            // Uses the same merge-or-swap rule as CheckItemBar, but swaps within the bag table.
            if (item2 != null && item1.ItemBase.ID == item2.ItemBase.ID && item2.RemainCapacity() != 0)
            {
                int remaincapacity = item2.RemainCapacity();
                if (item1.Number <= remaincapacity)
                {
                    item2.ChangeNumber(item1.Number);
                    Cyrivan.ModuleNs.Module<Player>.Self.bag.GetItems(BagIndex).RemoveItem(item1, item1.Number);
                }
                else
                {
                    item2.ChangeNumber(remaincapacity);
                    item1.ChangeNumber(-remaincapacity);
                }
            }
            else { Cyrivan.ModuleNs.Module<Player>.Self.bag.GetItems(bagIndex).ExchangeIndex(index, otherIndex); }
            // Focus moves to the cell where the item landed, so navigation continues from there.
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(packageGrid.allIcons[different].gameObject);
            return true;
        }

        protected void TurningStart(bool next, GameObject arg2)
        {
            if (exchangeStarted)
            {
                // The exchange preview is hidden during the tween, and TurningEnd shows it again.
                exchangeItem.gameObject.SetActive(false);
            }
            Cyrivan.ModuleNs.Module<Cyrivan.AudioNs.AudioModule>.Self.PlayEffect2D(65);
            pageTweening = true;
            // Draws the adjacent page into packageGridNext. CheckBagPage has already confirmed
            // that the page exists.
            SetBagIcon(packageGridNext, packageGrid.curPage + (next ? 1 : -1));
        }

        protected void TurningEnd(bool next, GameObject arg2)
        {
            pageTweening = false;
            // The main grid takes over the page that was just shown in packageGridNext and redraws
            // it from the bag data.
            SetBagIcon(packageGrid, packageGridNext.curPage);
            // Keeps the selection on the same cell: index 5 on page 0 becomes 25 on page 1 with 20
            // icons. curSelectItem is not updated here, but PackageFreshOnTurningEnd can do it.
            curSelectItemIndex += next ? packageGrid.allIcons.Count : -packageGrid.allIcons.Count;
            PackageFreshOnTurningEnd();
            if (exchangeStarted)
            {
                exchangeItem.gameObject.SetActive(true);
                // Lets subclasses re-anchor the exchange preview after the page has changed.
                ExchangIconRecheck();
            }
        }

        protected virtual void ExchangIconRecheck() { }

        protected virtual void PackageFreshOnTurningEnd(){ }

        protected void SetBagIcon(GridPage page, int curPage)
        {
            page.curPage = curPage;

            // The buttons follow packageGrid, even when page is packageGridNext. The last page is
            // (size - 1) / icon count, so 45 slots with 20 icons give pages 0 to 2, and with size
            // 0 the integer division gives 0, so there is no next page.
            NextPageButton.SetActive(packageGrid.curPage < (GetTableSize() - 1) / packageGrid.allIcons.Count);
            PreviousPageButton.SetActive(packageGrid.curPage > 0);
            for (int i = 0; i < page.allIcons.Count; i++)
            {
                // Bag-wide index of this icon on the page being drawn.
                int index = page.curPage * page.allIcons.Count + i;
                GridPackageIcon gridIcon = page.allIcons[i] as GridPackageIcon;
                // Icons past the end of the table are shown disabled.
                if (index >= GetTableSize())
                {
                    gridIcon.Disable();
                }
                else
                {
                    if (GetItemObj(index) == null)
                    {
                        // Empty unlocked slots look disabled, while empty locked slots show the
                        // lock sprite with no count and no wear bar.
                        if (Cyrivan.ModuleNs.Module<Player>.Self.bag.GetItems(bagIndex).IsSlotUnlocked(index))
                        {
                            gridIcon.Disable();
                        }
                        else
                        {
                            gridIcon.Enable();
                            gridIcon.EnableEquipMark(false);
                            gridIcon.SetImage(lockIcon);
                            gridIcon.num.text = string.Empty;
                            gridIcon.slider.Value = 0;
                        }
                    }
                    else
                    {
                        Cyrivan.ItemSystem.TableSlot slot = GetTableSlotObj(index);
                        gridIcon.Enable();
                        gridIcon.EnableEquipMark(false);
                        Sprite s = UIUtils.GetSpriteByPath(slot.itemObj.ItemBase.IconPath);
                        gridIcon.SetImage(s);
                        gridIcon.num.text = slot.itemObj.Number.ToString();

                        ItemEquipmentCmpt equip = slot.itemObj.GetComponent<ItemEquipmentCmpt>();
                        if (equip != null)
                        {
                            // The slider shows wear: 0 when durability equals its maximum, and
                            // higher as durability drops.
                            gridIcon.slider.Value = 1 - equip.Durability / equip.MaxDurability;
                        }
                        else
                        {
                            gridIcon.slider.Value = 0;
                        }
                        // Subclass hook for extra marks, called only for occupied slots.
                        ExtraBagIconSet(gridIcon, slot.itemObj);
                    }
                }
            }
        }

        protected virtual void ExtraBagIconSet(GridPackageIcon gridIcon, ItemObject item) { }

        protected bool CheckBagPage(bool next)
        {
            if (pageTweening)
            { return false; }
            else if (next)
            {
                // Same last-page rule as the page buttons in SetBagIcon.
                return packageGrid.curPage < (GetTableSize() - 1) / packageGrid.allIcons.Count;
            }
            else
            {
                return packageGrid.curPage > 0;
            }
        }

        protected void TabChange(int index)
        {
        }

        protected void Update()
        {
            if (isDraging)
            {
                // While dragging, any left or right mouse press ends the drag at the dragged
                // index, so the drop does not depend on the grid's drag-end event.
                if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
                { DragEnd(dragingIndex); }
            }
        }

        protected virtual void OnDisable()
        {
            // Destroys the preview camera spawned in OnEnable.
            if (itemPreObj != null)
                Destroy(itemPreObj.gameObject);
            Cyrivan.MessageSystem.MessageManager.Instance.Unsubscribe("UIOtherPackageInteract", InteractBt);
            Cyrivan.MessageSystem.MessageManager.Instance.Unsubscribe("UIOtherPackageToItembarFast", BagMiddleClick);
            Cyrivan.MessageSystem.MessageManager.Instance.Unsubscribe("UIOtherPackageToItembar", ExchangeStart);
            Cyrivan.MessageSystem.MessageManager.Instance.Unsubscribe("UIOtherPackageExchange", ExchangeEnd);
            Cyrivan.MessageSystem.MessageManager.Instance.Unsubscribe("UIBaseLowerTab", ChangeBagTab);
            Cyrivan.MessageSystem.MessageManager.Instance.Unsubscribe("UIOtherPackageSort", Sort);
            Cyrivan.MessageSystem.MessageManager.Instance.Unsubscribe("UIBasePage", ChangePage);
            Cyrivan.MessageSystem.MessageManager.Instance.Unsubscribe("UIOtherPackageInfoSlide", InfoSlide);
            Cyrivan.MessageSystem.MessageManager.Instance.Unsubscribe("UIOtherPackageSplitMouse", MouseSplitMode);
            Cyrivan.MessageSystem.MessageManager.Instance.Unsubscribe("UIOtherPackageSplitJoy", SplitByJoystick);
            Singleton<Cyrivan.InputSolutionNs.InputDeviceDetector>.Instance.OnDeviceChanged -= OnInputChange;
            // Hides a drag icon that was still visible if the screen closed mid-drag.
            dragItem.gameObject.SetActive(false);
            if (exchangeStarted)
            {
                // Ending the exchange here pops the input solution that was pushed when it
                // started.
                ExchangeSelectEnd(false);
                exchangeStarted = false;
            }
        }
    }
}

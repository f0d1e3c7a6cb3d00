/*
 * Drives the chest screen that sits beside the player's bag and item bar. It draws the chest grid
 * page by page, shows details of the selected slot, and moves stacks among the three areas by
 * right-click, drag and drop, split, the confirm message and the exchange helper. A chest must be
 * assigned through SetStoreage before Start or InitExchangeHelper runs, because nearly every
 * method reads it without a check. curSelectArea records which area last received a selection, and
 * sorting, splitting, deleting, middle-click and the confirm message all branch on it. Transfers
 * usually merge into same-item stacks first and then move any leftover object whole into a free
 * slot, redrawing the grids they touch.
 */
using System.Collections.Generic;
using UnityEngine;
using Cyrivan.UISystemNs.Grid;
using Cyrivan.HomeNs;
using Cyrivan.ModuleNs;
using Cyrivan.ItemSystem;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Cyrivan.InputSolutionNs;
using Cyrivan.EnhancedFrameNs;
using Cyrivan.UISystemNs.MainMenu.PackageUI;
using UnityEngine.Events;
using TMPro;
using Cyrivan.MessageSystem;

namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// Extends the shared package screen with a third area, the chest. Inherited state such as
    /// curSelectItem, curSelectItemIndex, bagIndex, dragItem and the bag and item bar grids is
    /// reused for chest slots too.
    /// </summary>
    public class StoreageUICtr : PackageUIBase
    {
        /// <summary>
        /// Grid that shows the chest. Its curPage times allIcons.Count gives the chest index of the
        /// first icon on the page.
        /// </summary>
        public GridPage storeageGrid;
        public GridPage storeageGridNext;
        [SerializeField]
        Sprite notAvailableIcon;
        [SerializeField]
        TextMeshProUGUI storeageVolumn;

        /// <summary>
        /// Guards StartDelete and EndDelete, so the focus saved when the delete window opens is
        /// recorded once and restored once.
        /// </summary>
        bool startDelete = false;
        /// <summary>
        /// UI object that had EventSystem focus when the delete window opened; EndDelete gives
        /// focus back to it.
        /// </summary>
        GameObject deleteLastSelect;

        /// <summary>
        /// Chest being shown. It is null until SetStoreage runs, and most members dereference it
        /// without a check.
        /// </summary>
        private HomeNs.StorageUnit storeage;
        [SerializeField]
        private PackageItemDelete itemDeleteWindow;
        /// <summary>
        /// Which of the three grids the current selection belongs to. The value none means nothing
        /// has been selected since the component was created.
        /// </summary>
        enum SelectableBgArea
        {
            Bag,
            Itembar,
            Storeage,
            none
        }

        /// <summary>
        /// Set only by the three Select handlers. It decides which area sort, split, delete,
        /// middle-click and the confirm message act on.
        /// </summary>
        private SelectableBgArea curSelectArea = SelectableBgArea.none;

        [SerializeField]
        TextMeshProUGUI title;

        /// <summary>
        /// Slot count of the chest table; indices at or above it are drawn as unavailable and
        /// ignored by drag handlers.
        /// </summary>
        public int storeageSize { get { return storeage.Storeage.Size; } }

        protected ItemObject GetStoreageItem(int index) { return storeage.Storeage.GetItemObj(index); }

        public HomeNs.StorageUnit Storeage
        {
            get { return storeage; }
        }

        /// <summary>
        /// Wires the chest grid events, plus right-click on the bag and item bar, which moves
        /// stacks into the chest, then draws chest page 0.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            storeageGrid.OnSelectIcon += StoreageSelect;
            storeageGrid.OnDragBegin += DragBeginStoreage;
            storeageGrid.OnDrag += DragStoreage;
            storeageGrid.OnDragEnd += DragEndStoreage;
            storeageGrid.OnClick += StoreageClick;
            storeageGrid.OnRightClick += RightClickStoreage;
            playerItemBar.OnRightClick += RightClickItemBar;
            packageGrid.OnRightClick += RightClickPackage;
            FreshStoreage();
        }

        /// <summary>
        /// Clears any pending delete state, pushes the input scheme for a secondary package screen
        /// and listens for the confirm message. OnDisable undoes both the push and the
        /// subscription.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            startDelete = false;
            Module<InputSolutionModule>.Self.Push(SolutionType.PackageUI_NotMain);
            MessageManager.Instance.Subscribe("UIOtherPackageEquip", ItemConfirmInteract);
        }

        /// <summary>
        /// Confirm-message handler that repeats the right-click transfer for the selected slot of
        /// the current area, so a controller can move stacks without a mouse. With no area
        /// selected, nothing happens.
        /// </summary>
        private void ItemConfirmInteract(object[] obj)
        {
            switch (curSelectArea)
            {
                case SelectableBgArea.Bag:
                    RightClickPackage(curSelectItemIndex);
                    break;
                case SelectableBgArea.Itembar:
                    RightClickItemBar(curSelectItemIndex);
                    break;
                case SelectableBgArea.Storeage:
                    RightClickStoreage(curSelectItemIndex);
                    break;
                case SelectableBgArea.none:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Sorts the chest when the chest holds the selection; any other area, including none,
        /// sorts the bag.
        /// </summary>
        protected override void Sort(object[] obj)
        {
            if (curSelectArea == SelectableBgArea.Storeage)
                SortStoreage();
            else
                SortPackage();
        }

        /// <summary>
        /// After the base handling, splits the selected stack of the current area. Nothing is split
        /// when no area is selected.
        /// </summary>
        protected override void SplitByJoystick(object[] obj)
        {
            base.SplitByJoystick(obj);
            if (curSelectArea == SelectableBgArea.Bag)
                BagSplit();
            else if (curSelectArea == SelectableBgArea.Itembar)
                ItemBarSplit();
            else if (curSelectArea == SelectableBgArea.Storeage)
                StoreageSplit();
        }

        /// <summary>
        /// In split mode a click on the chest splits the selected stack; otherwise clicks are left
        /// to the selection and drag events.
        /// </summary>
        private void StoreageClick(int obj = -1)
        {
            if (IsSplitMode)
                StoreageSplit();
        }

        /// <summary>
        /// The window opens only for counts above 1. The callback builds a new stack of num items
        /// and puts it in the chest, and the source loses num only if that add succeeded, so a full
        /// chest leaves both counts unchanged. Example: splitting 4 off a stack of 10 leaves 6 in
        /// the source and a new stack of 4 in the chest.
        /// </summary>
        private void StoreageSplit()
        {
            if (curSelectItem != null && curSelectItem.Number > 1)
            {
                System.Action<int> a = delegate (int num)
                {
                    ItemObject tmp = ItemObject.CreateItem(curSelectItem.ItemDataId, num);
                    if (storeage.Storeage.AddItemObject(tmp))
                    {
                        curSelectItem.ChangeNumber(-num);
                        FreshStoreage();
                    }
                };

                ShowSplitWindow(curSelectItem, a, null);
            }
        }

        /// <summary>
        /// Moves the whole selected stack between chest and bag. A free slot in the target takes
        /// the object as it is. Without one, the move happens only when the combined room of
        /// same-item stacks can absorb the full count; otherwise nothing changes.
        /// </summary>
        private void CheckChangeBagStoreage(object[] obj)
        {
            if (curSelectArea == SelectableBgArea.Storeage)
            {
                ItemObject item = storeage.Storeage.GetItemObj(curSelectItemIndex);

                if(Module<Player>.Self.bag.GetItems(bagIndex).GetVacancyCount() > 0)
                {
                    Module<Player>.Self.bag.GetItems(BagIndex).AddItemObject(item);
                    storeage.Storeage.SetItemObj(curSelectItemIndex, null);
                    FreshCurpageItem();
                    FreshStoreage();
                }
                else
                {
                    List<ItemObject> tarItem = Module<Player>.Self.bag.GetItems(bagIndex).GetItemObjsById(item.ItemBase.ID);
                    int vSlotCount = 0;
                    foreach (var vItem in tarItem)
                    {
                        vSlotCount += vItem.RemainCapacity();
                    }

                    // Example: two matching stacks with room for 3 and 4 give 7, so a stack of 6
                    // is merged away and a stack of 8 stays where it is.
                    if (vSlotCount >= item.Number)
                    {
                        Module<Player>.Self.bag.GetItems(BagIndex).AddItemCount(item.ItemBase.ID, item.Number);
                        storeage.Storeage.SetItemObj(curSelectItemIndex, null);
                        FreshCurpageItem();
                        FreshStoreage();
                    }
                }
            }
            else if (curSelectArea == SelectableBgArea.Bag)
            {
                ItemObject item = Module<Player>.Self.bag.GetItems(bagIndex).GetItemObj(curSelectItemIndex);

                // A bag stack moves to the chest under the same rule, applied in the other
                // direction.
                if (storeage.Storeage.GetVacancyCount() > 0)
                {
                    storeage.Storeage.AddItemObject(item);
                    Module<Player>.Self.bag.GetItems(BagIndex).SetItemObj(curSelectItemIndex, null);
                    FreshCurpageItem();
                    FreshStoreage();
                }
                else
                {
                    List<ItemObject> tarItem = storeage.Storeage.GetItemObjsById(item.ItemBase.ID);
                    int vSlotCount = 0;
                    foreach (var vItem in tarItem)
                    {
                        vSlotCount += vItem.RemainCapacity();
                    }

                    if (vSlotCount >= item.Number)
                    {
                        storeage.Storeage.AddItemCount(item.ItemBase.ID, item.Number);
                        Module<Player>.Self.bag.GetItems(BagIndex).SetItemObj(curSelectItemIndex, null);
                        FreshCurpageItem();
                        FreshStoreage();
                    }
                }
            }
        }

        /// <summary>
        /// The bag-to-item-bar shortcut only applies while the bag holds the selection.
        /// </summary>
        protected override void PackageToItembar(object[] o)
        {
            if (curSelectArea == SelectableBgArea.Bag)
                base.PackageToItembar(o);
        }

        /// <summary>
        /// After a bag page turn, the info panel is redrawn for the selected bag slot, but only
        /// when the bag is the current area.
        /// </summary>
        protected override void PackageFreshOnTurningEnd()
        {
            base.PackageFreshOnTurningEnd();
            if (curSelectArea == SelectableBgArea.Bag)
                FreshItemInfo(curSelectItemIndex);
        }

        /// <summary>
        /// Reverses OnEnable; the input pop is skipped when the input module is null.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            MessageManager.Instance.Unsubscribe("UIOtherPackageEquip", ItemConfirmInteract);
            if (Module<InputSolutionModule>.Self != null)
            {
                Module<InputSolutionModule>.Self.Pop();
            }
        }

        /// <summary>
        /// Middle-click goes to the bag or the item bar depending on the current area; a chest
        /// selection ignores it.
        /// </summary>
        protected override void BagMiddleClick(object[] obj)
        {
            if (curSelectArea == SelectableBgArea.Bag)
                base.BagMiddleClick(obj);
            else if (curSelectArea == SelectableBgArea.Itembar)
                playerItemBar.MiddleClick(playerItemBar.curSelectBg);
        }

        /// <summary>
        /// Right-click on a bag slot sends its stack to the chest and is ignored in split mode. An
        /// empty slot only gets its highlight restored.
        /// </summary>
        private void RightClickPackage(int index)
        {
            if (IsSplitMode)
                return;
            if (Module<Player>.Self.bag.GetItem(bagIndex, index) != null)
            {
                ItemObject item = GetItemObj(index);
                // The return value is used as the count that did not fit into existing chest
                // stacks.
                int leftNum = storeage.Storeage.AddItemCount(item.ItemDataId, item.Number);
                if (leftNum > 0)
                {
                    // Shrinks the bag stack to the leftover: 10 items with 3 left over give
                    // ChangeNumber(-7), leaving 3. If the chest has a free slot, the leftover
                    // object moves there; if not, it stays in the bag with the reduced count.
                    item.ChangeNumber(leftNum - item.Number);
                    if(storeage.Storeage.GetVacancyCount() > 0)
                    {
                        storeage.Storeage.AddItemObject(item);
                        Module<Player>.Self.bag.SetItem(bagIndex, index, null);
                    }
                }
                else
                {
                    Module<Player>.Self.bag.SetItem(bagIndex, index, null);
                }
                FreshCurpageItem();
                FreshStoreage(storeageGrid.curPage);
            }
            // Turns the bag index into the icon on the current page and re-highlights it after the
            // redraw. For example, 20 icons on page 1 and index 23 give icon 3.
            packageGrid.allIcons[index - packageGrid.curPage * packageGrid.allIcons.Count].SelectBg(true);
        }

        /// <summary>
        /// Same transfer as RightClickPackage but for an item bar slot, then redraws the item bar
        /// instead of the bag page.
        /// </summary>
        private void RightClickItemBar(int index)
        {
            if (IsSplitMode)
                return;
            if (Module<Player>.Self.bag.itemBar.itemBarItems[index] != null)
            {
                ItemObject item = Module<Player>.Self.bag.itemBar.itemBarItems[index];
                int leftNum = storeage.Storeage.AddItemCount(item.ItemDataId, item.Number);
                if (leftNum > 0)
                {
                    item.ChangeNumber(leftNum - item.Number);
                    if (storeage.Storeage.GetVacancyCount() > 0)
                    {
                        storeage.Storeage.AddItemObject(item);
                        Module<Player>.Self.bag.itemBar.SetItemObject(null, index);
                    }
                }
                else
                {
                    Module<Player>.Self.bag.itemBar.SetItemObject(null, index);
                }
                playerItemBar.FreshItem();
                FreshStoreage(storeageGrid.curPage);
            }
        }

        /// <summary>
        /// Sends a chest stack to the player. Bag stacks take what fits first, then the item bar
        /// takes from what is left, and any remainder moves whole into a free bag slot if one
        /// exists.
        /// </summary>
        private void RightClickStoreage(int index)
        {
            if (IsSplitMode)
                return;
            if (storeage.Storeage.GetItemObj(index) != null)
            {
                ItemObject item = storeage.Storeage.GetItemObj(index);
                int leftNum = Module<Player>.Self.bag.GetItems(bagIndex).AddItemCount(item.ItemDataId, item.Number);
                // Example: with 10 items, bag stacks take 6 and the item bar takes 2, so leftNum
                // is 2. ChangeNumber(2 - 10) leaves a stack of 2, which leaves the chest only if
                // the bag has a free slot.
                leftNum = Module<Player>.Self.bag.itemBar.AddItemCount(item.ItemDataId, leftNum);
                if (leftNum > 0)
                {
                    item.ChangeNumber(leftNum - item.Number);
                    if(Module<Player>.Self.bag.GetFreeSlotCount() > 0)
                    {
                        Module<Player>.Self.bag.AddItem(item);
                        storeage.Storeage.SetItemObj(index, null);
                    }
                }
                else
                {
                    storeage.Storeage.SetItemObj(index, null);
                }
                FreshCurpageItem();
                playerItemBar.FreshItem();
                FreshStoreage(storeageGrid.curPage);
            }
            // Index is the global chest slot, so it is turned into a page-local icon to restore
            // the highlight.
            storeageGrid.allIcons[index - storeageGrid.curPage * storeageGrid.allIcons.Count].SelectBg(true);
        }

        /// <summary>
        /// Needs to run before the screen starts. The title shows the chest item's localized name
        /// followed by the given name in a highlight color.
        /// </summary>
        public void SetStoreage(StorageUnit storeage, string storeageName)
        {
            this.storeage = storeage;
            title.text = string.Format("{0}   <color=#FFE17E>{1}</color>", TextMgr.GetStr(storeage.ItemNameId), storeageName);
        }

        /// <summary>
        /// Redraws the chest starting from page 0, whatever page was shown before.
        /// </summary>
        public void FreshStoreage()
        {
            FreshStoreage(0);
        }

        /// <summary>
        /// Redraws one page of the chest, where icon i maps to chest index page * icons + i. Past
        /// the chest size an icon shows the unavailable sprite and cannot be selected. An empty
        /// unlocked slot is blanked, an empty locked slot shows the lock, and a filled slot shows
        /// its sprite, count and wear.
        /// </summary>
        void FreshStoreage(int page)
        {
            var vTable = storeage.Storeage;
            // Used slots are size minus vacancies; for example, 40 slots with 12 empty show 28/40.
            storeageVolumn.text = (vTable.Size - vTable.GetVacancyCount()) + "/" + vTable.Size;
            storeageGrid.curPage = page;

            for (int i = 0; i < storeageGrid.allIcons.Count; i++)
            {
                int index = storeageGrid.curPage * storeageGrid.allIcons.Count + i;
                GridPackageIcon icon = storeageGrid.allIcons[i] as GridPackageIcon;
                ItemObject tempItem = GetStoreageItem(index);
                if (index >= storeageSize)
                {
                    icon.Enable();
                    icon.SetImage(notAvailableIcon);
                    icon.selectableBg.interactable = false;
                    icon.num.text = string.Empty;
                    icon.slider.Value = 0;
                }
                else if (tempItem == null)
                {
                    if (vTable.IsSlotUnlocked(index))
                        icon.Disable();
                    else
                    {
                        icon.Enable();
                        icon.SetImage(lockIcon);
                        icon.num.text = string.Empty;
                    }
                }
                else
                {
                    var durCmpt = tempItem.GetComponent<ItemEquipmentCmpt>();
                    if (durCmpt != null)
                        icon.slider.Value = 1f - durCmpt.Durability / durCmpt.MaxDurability;
                    else
                        icon.slider.Value = 0f;

                    icon.Enable();
                    Sprite itemSprite = UIUtils.GetSpriteByPath(tempItem.ItemBase.IconPath);
                    icon.SetImage(itemSprite);
                    icon.num.text = GetStoreageItem(index).Number.ToString();
                }
            }
        }

        /// <summary>
        /// An index past the chest size clears the panel; otherwise the item at that index,
        /// possibly null, is shown.
        /// </summary>
        protected void FreshStoreageInfo(int index)
        {
            if (index >= storeageSize)
            {
                FreshStoreageInfo(null, index);
            }
            else
            {
                FreshStoreageInfo(GetStoreageItem(index), index);
            }
        }

        /// <summary>
        /// Fills or clears the detail panel and records item and index as the current selection.
        /// Split, delete, the sort refresh and the confirm message later act on that selection.
        /// </summary>
        public void FreshStoreageInfo(ItemObject item, int index)
        {
            if (item != null)
            {
                itemRaw.gameObject.SetActive(true);
                itemPreObj.SetItem(item.ItemBase.ID);
                itemName.gameObject.SetActive(true);
                itemDesc.gameObject.SetActive(true);
                itemName.text = item.ItemBase.Name;
                itemDesc.text = item.GenerateDescription();

                slotInteract.SetKeyShow(0, false, true, true, true);
                slotInteract.SetKeyInfo(0, TextMgr.GetStr(100316));
                slotInteractBt.text = TextMgr.GetStr(100316);

                // The price row pairs the item's own icon with SellPrice.id1 and the money sprite
                // with SellPrice.id0.
                itemPrize.SetExchange(
                    UIUtils.GetSpriteByPath(item.ItemBase.IconPath), 
                    item.ItemBase.SellPrice.id1,
                    UIUtils.GetSpriteByPath("Sprites/Package/money"),
                    item.ItemBase.SellPrice.id0,
                    true);
                itemPrize.gameObject.SetActive(true);
            }
            else
            {
                itemRaw.gameObject.SetActive(false);
                itemName.gameObject.SetActive(false);
                itemDesc.gameObject.SetActive(false);
                slotInteract.SetKeyShow(0, false, false, false, false);
                itemPrize.gameObject.SetActive(false);
            }
            // These assignments also run for null, so clearing the panel also clears the selected
            // item.
            curSelectItem = item;
            curSelectItemIndex = index;
        }

        #region 拖动

        /// <summary>
        /// Starts dragging a chest stack and ignores empty or unavailable slots. A drag still in
        /// progress is ended first through the bag DragEnd. The drag image copies the icon sprite
        /// and count, and the page-local source icon stays hidden until the drop.
        /// </summary>
        protected void DragBeginStoreage(int index)
        {
            if (index >= storeageSize || GetStoreageItem(index) == null)
                return;

            if (isDraging)
                DragEnd(dragingIndex);

            isDraging = true;
            dragingIndex = index;

            dragItem.gameObject.SetActive(true);
            dragItem.sprite = (storeageGrid.allIcons[index - storeageGrid.allIcons.Count * storeageGrid.curPage] as GridIcon).clickIcon.sprite;
            dragItem.GetComponentInChildren<TextMeshProUGUI>().text = GetStoreageItem(index).Number.ToString();

            storeageGrid.allIcons[index - storeageGrid.allIcons.Count * storeageGrid.curPage].Disable();
        }

        /// <summary>
        /// Keeps the drag image under the mouse, converting the position through the UI camera and
        /// flattening it to z 0.
        /// </summary>
        protected void DragStoreage(int index)
        {
            if (index >= storeageSize || GetStoreageItem(index) == null)
                return;

            Vector3 pos = UIStateComm.Instance.UICam.ScreenToWorldPoint(Input.mousePosition);
            dragItem.transform.position = new Vector3(pos.x, pos.y, 0);
        }

        /// <summary>
        /// Handles the drop of a chest stack. The item bar is checked first, then the bag and chest
        /// slots; when neither takes the stack, the source icon is shown again. The drag image is
        /// hidden in every case that gets past the guard.
        /// </summary>
        private void DragEndStoreage(int index)
        {
            if (index >= storeageSize || GetStoreageItem(index) == null)
                return;

            isDraging = false;
            if (CheckItemBar(index, SelectableBgArea.Storeage))
            {
                FreshStoreage(storeageGrid.curPage);
                playerItemBar.FreshItem();
            }
            else if (CheckSlotChange(index, SelectableBgArea.Storeage))
            {
                FreshItem(packageGrid.curPage);
                FreshStoreage(storeageGrid.curPage);
            }

            else
                storeageGrid.allIcons[index - storeageGrid.allIcons.Count * storeageGrid.curPage].Enable();

            dragItem.gameObject.SetActive(false);
        }

        /// <summary>
        /// Bag drag end with the chest added as a drop target, using the same check order as
        /// DragEndStoreage.
        /// </summary>
        protected override void DragEnd(int index)
        {
            if (index >= GetTableSize() || GetItemObj(index) == null)
                return;

            isDraging = false;
            dragItem.gameObject.SetActive(false);

            if (CheckItemBar(index, SelectableBgArea.Bag))
            {
                FreshItem
                    (packageGrid.curPage);
                playerItemBar.FreshItem();
            }
            else if (CheckSlotChange(index, SelectableBgArea.Bag))
            {
                FreshItem(packageGrid.curPage);
                FreshStoreage(storeageGrid.curPage);
            }
            else
                packageGrid.allIcons[index - packageGrid.allIcons.Count * packageGrid.curPage].Enable();
        }

        /// <summary>
        /// Finds the first item bar slot whose collider overlaps the drag image. A same-item stack
        /// with room absorbs as much as it can; otherwise the two slots swap. It returns true and
        /// selects that slot on any overlap, even when the swap moves nothing.
        /// </summary>
        bool CheckItemBar(int index, SelectableBgArea fromArea)
        {

            List<Collider2D> itemBarList = playerItemBar.GetAllColliders();
            for (int i = 0; i < itemBarList.Count; i++)
            {
                if (dragItemCol.bounds.Intersects(itemBarList[i].bounds))
                {
                    if(fromArea == SelectableBgArea.Bag)
                    {
                        ItemObject move = Module<Player>.Self.bag.GetItems(BagIndex).GetItemObj(index);
                        ItemObject present = Module<Player>.Self.bag.itemBar.itemBarItems[i];
                        if (present != null && move.ItemBase.ID == present.ItemBase.ID && present.RemainCapacity() != 0)
                        {
                            // Example: with room for 5, moving 8 adds 5 to the item bar stack and
                            // leaves 3 in the source, while moving 4 would empty the source.
                            int canAdd = present.RemainCapacity();
                            if (move.Number <= canAdd)
                            {
                                present.ChangeNumber(move.Number);
                                Module<Player>.Self.bag.GetItems(BagIndex).RemoveItem(move, move.Number);
                            }
                            else
                            {
                                present.ChangeNumber(canAdd);
                                move.ChangeNumber(-canAdd);
                            }
                        }
                        else
                        {
                            Module<Player>.Self.bag.BagExchangeItemBar(i, index, bagIndex);
                        }
                    }
                    else if(fromArea == SelectableBgArea.Storeage)
                    {
                        ItemObject move = storeage.Storeage.GetItemObj(index);
                        ItemObject present = Module<Player>.Self.bag.itemBar.itemBarItems[i];
                        if (present != null && move.ItemBase.ID == present.ItemBase.ID && present.RemainCapacity() != 0)
                        {
                            int canAdd = present.RemainCapacity();
                            if (move.Number <= canAdd)
                            {
                                present.ChangeNumber(move.Number);
                                storeage.Storeage.RemoveItem(move, move.Number);
                            }
                            else
                            {
                                present.ChangeNumber(canAdd);
                                move.ChangeNumber(-canAdd);
                            }
                        }
                        else
                        {
                            // Plain swap: the item bar content, possibly empty, goes to the chest
                            // index.
                            ItemObject item1 = Module<Player>.Self.bag.itemBar.itemBarItems[i];
                            Module<Player>.Self.bag.itemBar.SetItemObject(storeage.Storeage.GetItemObj(index), i);
                            storeage.Storeage.SetItemObj(index, item1);
                        }
                    }
                    playerItemBar.SelectBgDirect(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Resolves a drop on bag or chest icons, scanning the bag grid first. A bag stack dropped
        /// on its own slot keeps scanning, a chest stack needs an unlocked bag slot, and any other
        /// overlap stops the bag scan. The chest grid is then scanned the same way. Returns true
        /// once a drop is handled and false when no icon overlaps.
        /// </summary>
        bool CheckSlotChange(int index, SelectableBgArea fromArea)
        {
            for (int i = 0; i < packageGrid.allIcons.Count; i++)
            {
                if (dragItemCol.bounds.Intersects(packageGrid.allIcons[i].GetComponent<Collider2D>().bounds))
                {
                    if (fromArea == SelectableBgArea.Bag)
                    {
                        // Bag icon i stands for bag index i + icons * page; every bag target below
                        // uses the same arithmetic.
                        if (index != i + packageGrid.allIcons.Count * packageGrid.curPage)
                        {
                            ItemObject move = Module<Player>.Self.bag.GetItems(BagIndex).GetItemObj(index);
                            ItemObject present = Module<Player>.Self.bag.GetItems(BagIndex).GetItemObj(i + packageGrid.allIcons.Count * packageGrid.curPage);
                            if(present != null && move.ItemBase.ID == present.ItemBase.ID && present.RemainCapacity() != 0)
                            {
                                //合并
                                int canAdd = present.RemainCapacity();
                                if (move.Number <= canAdd)
                                {
                                    present.ChangeNumber(move.Number);
                                    Module<Player>.Self.bag.GetItems(BagIndex).RemoveItem(move, move.Number);
                                }
                                else
                                {
                                    present.ChangeNumber(canAdd);
                                    move.ChangeNumber(-canAdd);
                                }
                            }
                            else
                            {
                                Module<Player>.Self.bag.GetItems(bagIndex).ExchangeIndex(index, i + packageGrid.allIcons.Count * packageGrid.curPage);
                            }
                            packageGrid.allIcons[i].SelectBg(true);
                            return true;
                        }
                        continue;
                    }
                    else if(fromArea == SelectableBgArea.Storeage && Module<Player>.Self.bag.GetItems(bagIndex).IsSlotUnlocked(i))
                    {
                        ItemObject move = storeage.Storeage.GetItemObj(index);
                        ItemObject present = Module<Player>.Self.bag.GetItems(BagIndex).GetItemObj(i + packageGrid.allIcons.Count * packageGrid.curPage);
                        if (present != null && move.ItemBase.ID == present.ItemBase.ID && present.RemainCapacity() != 0)
                        {
                            //合并
                            int canAdd = present.RemainCapacity();
                            if (move.Number <= canAdd)
                            {
                                present.ChangeNumber(move.Number);
                                storeage.Storeage.RemoveItem(move, move.Number);
                            }
                            else
                            {
                                present.ChangeNumber(canAdd);
                                move.ChangeNumber(-canAdd);
                            }
                        }
                        else
                        {
                            ItemObject item1 = Module<Player>.Self.bag.GetItem(bagIndex, i + packageGrid.allIcons.Count * packageGrid.curPage);
                            Module<Player>.Self.bag.SetItem(bagIndex, i + packageGrid.allIcons.Count * packageGrid.curPage, storeage.Storeage.GetItemObj(index));
                            storeage.Storeage.SetItemObj(index, item1);
                        }
                        packageGrid.allIcons[i].SelectBg(true);
                        return true;
                    }
                    // An overlapped bag icon that did not accept the drop ends the bag scan, and
                    // the search falls through to the chest grid.
                    break;
                }
            }

            for (int i = 0; i < storeageGrid.allIcons.Count; i++)
            {
                if (dragItemCol.bounds.Intersects(storeageGrid.allIcons[i].GetComponent<Collider2D>().bounds))
                {
                    if (fromArea == SelectableBgArea.Storeage)
                    {
                        if (index != i)
                        {
                            ItemObject move = storeage.Storeage.GetItemObj(index);
                            ItemObject present = storeage.Storeage.GetItemObj(i);
                            // A target at or past the chest size changes nothing, yet still
                            // returns true, so the drop counts as handled.
                            if (i < storeageSize)
                            {
                                if(present != null && move.ItemBase.ID == present.ItemBase.ID && present.RemainCapacity() != 0)
                                {
                                    //合并
                                    int canAdd = present.RemainCapacity();
                                    if (move.Number <= canAdd)
                                    {
                                        present.ChangeNumber(move.Number);
                                        storeage.Storeage.RemoveItem(move, move.Number);
                                    }
                                    else
                                    {
                                        present.ChangeNumber(canAdd);
                                        move.ChangeNumber(-canAdd);
                                    }
                                }
                                else
                                {
                                    storeage.Storeage.ExchangeIndex(index, i);
                                }
                                storeageGrid.allIcons[i].SelectBg(true);
                            }
                            return true;
                        }
                        // A drop onto the stack's own slot keeps scanning the other chest icons.
                        continue;
                    }
                    else if (fromArea == SelectableBgArea.Bag)
                    {
                        ItemObject move = Module<Player>.Self.bag.GetItems(BagIndex).GetItemObj(index);
                        ItemObject present = storeage.Storeage.GetItemObj(i);
                        if (i < storeageSize)
                        {
                            if(present != null && move.ItemBase.ID == present.ItemBase.ID && present.RemainCapacity() != 0)
                            {
                                //合并
                                int canAdd = present.RemainCapacity();
                                if (move.Number <= canAdd)
                                {
                                    present.ChangeNumber(move.Number);
                                    Module<Player>.Self.bag.GetItems(BagIndex).RemoveItem(move, move.Number);
                                }
                                else
                                {
                                    present.ChangeNumber(canAdd);
                                    move.ChangeNumber(-canAdd);
                                }
                            }
                            else
                            {
                                // Swap: the bag slot takes the chest object, possibly null, and
                                // the chest slot takes the bag object.
                                ItemObject item1 = Module<Player>.Self.bag.GetItem(bagIndex, index);
                                Module<Player>.Self.bag.SetItem(bagIndex, index, storeage.Storeage.GetItemObj(i));
                                storeage.Storeage.SetItemObj(i, item1);
                            }
                            storeageGrid.allIcons[i].SelectBg(true);
                        }
                        return true;
                    }
                    break;
                }
            }

            return false;
        }

        #endregion

        /// <summary>
        /// After the base sort, the bag info panel is redrawn so it matches whatever now sits in
        /// the selected slot.
        /// </summary>
        public override void SortPackage()
        {
            base.SortPackage();
            if (curSelectArea == SelectableBgArea.Bag)
                FreshItemInfo(curSelectItemIndex);
        }

        /// <summary>
        /// Sorts the chest table and redraws the current page. If the chest is selected, its panel
        /// is refreshed for the same index, which may now hold a different item.
        /// </summary>
        public void SortStoreage()
        {
            storeage.Storeage.SortTable();
            FreshStoreage(storeageGrid.curPage);
            if (curSelectArea == SelectableBgArea.Storeage)
                FreshStoreageInfo(curSelectItemIndex);
        }

        /// <summary>
        /// Swaps an item bar slot with a chest slot without merging; only the chest grid is redrawn
        /// here.
        /// </summary>
        public void ExchangeItembarStoreage(int itembaIndexr, int storeageIndex)
        {
            ItemObject item = Module<Player>.Self.bag.itemBar.itemBarItems[itembaIndexr];
            Module<Player>.Self.bag.itemBar.SetItemObject(storeage.Storeage.GetItemObj(storeageIndex), itembaIndexr);
            storeage.Storeage.SetItemObj(storeageIndex, item);
            FreshStoreage(storeageGrid.curPage);
        }

        /// <summary>
        /// Entering the chest from another area clears the highlights in the bag and item bar. The
        /// page-local icon becomes the exchange preview target.
        /// </summary>
        private void StoreageSelect(int index)
        {
            if (curSelectArea != SelectableBgArea.Storeage)
            {
                curSelectArea = SelectableBgArea.Storeage;
                ClearSelect(SelectableBgArea.Storeage);
            }
            FreshStoreageInfo(index);
            exchangeRectTarget = storeageGrid.allIcons[index - storeageGrid.allIcons.Count * storeageGrid.curPage].transform as RectTransform;
            FreshExchangePreviewIcon();
        }

        /// <summary>
        /// Performs the same area switch as StoreageSelect before the base selection runs.
        /// </summary>
        protected override void BagSelect(int index)
        {
            if (curSelectArea != SelectableBgArea.Bag)
            {
                curSelectArea = SelectableBgArea.Bag;
                ClearSelect(SelectableBgArea.Bag);
            }
            base.BagSelect(index);
        }

        protected override void ItemBarSelect(int index)
        {
            if (curSelectArea != SelectableBgArea.Itembar)
            {
                curSelectArea = SelectableBgArea.Itembar;
                ClearSelect(SelectableBgArea.Itembar);
            }
            base.ItemBarSelect(index);
        }

        /// <summary>
        /// Clears the highlights in the two areas other than the given one.
        /// </summary>
        private void ClearSelect(SelectableBgArea area)
        {
            switch (area)
            {
                case SelectableBgArea.Bag:
                    playerItemBar.ClearSelect();
                    storeageGrid.ClearSelect();
                    break;
                case SelectableBgArea.Itembar:
                    packageGrid.ClearSelect();
                    storeageGrid.ClearSelect();
                    break;
                case SelectableBgArea.Storeage:
                    playerItemBar.ClearSelect();
                    packageGrid.ClearSelect();
                    break;
                default:
                    break;
            }
        }

        public void PopUI()
        {
            UIStateMgr.Instance.PopState(false);
        }

        /// <summary>
        /// After the base action, a selected item is deleted if it can be discarded, otherwise a
        /// tip is shown. With no item, an empty locked bag slot unlocks a row instead.
        /// </summary>
        public override void InteractBt()
        {
            base.InteractBt();
            if (curSelectItem != null)
            {
                if (curSelectItem.ItemBase.CanDiscard)
                    DeleteItem();
                else
                    UIUtils.ShowTipsMode2(TextMgr.GetStr(100539), Color.white, 1.5f);
            }
            else if (curSelectArea == SelectableBgArea.Bag && !Module<Player>.Self.bag.GetItems(bagIndex).IsSlotUnlocked(curSelectItemIndex))
                UnlockRow();
        }

        /// <summary>
        /// After the base redraw, the bag selection is re-applied to the selected icon, converted
        /// to a bag index, so the panel follows the new page.
        /// </summary>
        protected override void FreshItem(int page)
        {
            base.FreshItem(page);
            
            if(curSelectArea == SelectableBgArea.Bag)
                BagSelect(packageGrid.curSelectBg + packageGrid.curPage * packageGrid.allIcons.Count);
        }

        /// <summary>
        /// Opens the delete window for the selected stack, allowing up to its full count. Confirm
        /// removes the chosen count from the current area and redraws it; both confirm and cancel
        /// end with EndDelete.
        /// </summary>
        public override void DeleteItem()
        {
            if (curSelectArea == SelectableBgArea.Bag)
            {
                System.Action<int> okAction = delegate (int count) 
                {
                    Module<Player>.Self.bag.GetItems(bagIndex).RemoveItem(curSelectItem, count);
                    FreshCurpageItem();
                    FreshItemInfo(curSelectItemIndex);
                    EndDelete();
                };
                StartDelete();
                itemDeleteWindow.Show(okAction, EndDelete, curSelectItem.Number, curSelectItem);
            }
            else if (curSelectArea == SelectableBgArea.Itembar)
            {
                System.Action<int> okAction = delegate (int count)
                {
                    Module<Player>.Self.bag.itemBar.RemoveItem(curSelectItem, count);
                    playerItemBar.FreshItem();
                    // The slot is read again because removing the full count may have emptied it,
                    // in which case the panel is cleared.
                    FreshItemInfo(Module<Player>.Self.bag.itemBar.itemBarItems[curSelectItemIndex], curSelectItemIndex);
                    EndDelete();
                };
                StartDelete();
                itemDeleteWindow.Show(okAction, EndDelete, curSelectItem.Number, curSelectItem);
            }
            else if (curSelectArea == SelectableBgArea.Storeage)
            {
                System.Action<int> okAction = delegate (int count) 
                {
                    storeage.Storeage.RemoveItem(curSelectItem, count);
                    FreshStoreage(storeageGrid.curPage);
                    FreshStoreageInfo(curSelectItemIndex);
                    EndDelete();
                };
                StartDelete();
                itemDeleteWindow.Show(okAction, EndDelete, curSelectItem.Number, curSelectItem);
            }
        }

        /// <summary>
        /// Records the focused UI object once per delete, and repeated calls do nothing.
        /// </summary>
        void StartDelete()
        {
            if (startDelete)
                return;
            startDelete = true;
            deleteLastSelect = EventSystem.current.currentSelectedGameObject;
        }

        /// <summary>
        /// Resets the first-selected object and then puts focus back on the object saved by
        /// StartDelete; a second call does nothing.
        /// </summary>
        void EndDelete()
        {
            if (!startDelete)
                return;
            startDelete = false;
            GetComponent<UguiSetFirstSelect>().SetFirstToEventSystem();
            EventSystem.current.SetSelectedGameObject(deleteLastSelect);
        }
        #region ItemExchange

        /// <summary>
        /// The helper is built on the chest table, so storeage must already be set.
        /// </summary>
        protected override void InitExchangeHelper()
        {
            exchangeHelper = new PackageItemExchangeHelper(storeage.Storeage);
        }

        /// <summary>
        /// Begins a controller exchange from the selected slot; nothing starts when no area is
        /// selected. Bag and item bar source icons are hidden, while chest sources stay drawn.
        /// </summary>
        protected override void ExchangeSelectStart()
        {
            PackageItemExchangeHelper.Area area = AreaTranslate(curSelectArea);
            if (area != PackageItemExchangeHelper.Area.Max)
            {
                if (curSelectArea == SelectableBgArea.Bag)
                    packageGrid.allIcons[curSelectItemIndex - packageGrid.allIcons.Count * packageGrid.curPage].Disable();
                else if (curSelectArea == SelectableBgArea.Itembar)
                    playerItemBar.DisableSlot(curSelectItemIndex);
                exchangeHelper.SetFromInfo(area, curSelectItemIndex, bagIndex);
                base.ExchangeSelectStart();
            }
        }

        /// <summary>
        /// After a page turn, the bag source icon is hidden again only if it lies on the shown
        /// page. For example, 20 icons and fromIndex 45 give page 2 and icon 5.
        /// </summary>
        protected override void ExchangIconRecheck()
        {
            if (curSelectArea == SelectableBgArea.Bag
                && exchangeHelper.fromIndex / packageGrid.allIcons.Count == packageGrid.curPage)
                packageGrid.allIcons[exchangeHelper.fromIndex - packageGrid.allIcons.Count * packageGrid.curPage].Disable();
        }

        /// <summary>
        /// Refuses a drop onto a locked bag slot by returning before the chest redraw and the base
        /// handling. Otherwise it exchanges if asked, redraws the chest from page 0 and lets the
        /// base finish.
        /// </summary>
        protected override void  ExchangeSelectEnd(bool doExchange)
        {
            PackageItemExchangeHelper.Area area = AreaTranslate(curSelectArea);
            if (AreaTranslate(curSelectArea) != PackageItemExchangeHelper.Area.Max)
            {
                if (doExchange && area == PackageItemExchangeHelper.Area.Package && !Module<Player>.Self.bag.GetItems(bagIndex).IsSlotUnlocked(curSelectItemIndex))
                    return;
                
                if (doExchange)
                    exchangeHelper.Exchange(area, curSelectItemIndex, bagIndex);
                
                FreshStoreage();
                base.ExchangeSelectEnd(doExchange);
            }
        }

        /// <summary>
        /// Maps screen areas to helper areas. The value none becomes Max, which the exchange
        /// methods treat as no area.
        /// </summary>
        PackageItemExchangeHelper.Area AreaTranslate(SelectableBgArea area)
        {
            switch (area)
            {
                case SelectableBgArea.Bag:
                    return PackageItemExchangeHelper.Area.Package;
                case SelectableBgArea.Itembar:
                    return PackageItemExchangeHelper.Area.Itembar;
                case SelectableBgArea.Storeage:
                    return PackageItemExchangeHelper.Area.Storeage;
            }
            return PackageItemExchangeHelper.Area.Max;
        }

        #endregion
    }
}

/*
 * Runs the main-menu package screen on top of PackageUIBase. It tracks which of three panels (bag
 * grid, item bar, equipment panel) holds the selection and routes splits, middle clicks, deletes
 * and exchanges by that panel. Right clicks and the "UIOtherPackageEquip" message lead into
 * UseItem, which acts per item type: equipping, eating with a timed model animation, learning a
 * book, opening a box, or entering farm building. OnEnable pushes an input solution and subscribes
 * to bag changes and the message; OnDisable undoes each, so the two must stay paired. Dropping a
 * dragged bag item onto an equip slot is detected by collider overlap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cyrivan.ModuleNs;
using Cyrivan.MessageSystem;
using Cyrivan.DramaNs;
using Cyrivan.ItemSystem;
using Cyrivan.TownNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.EffectNs;
using Cyrivan.CompoundSystem;
using UnityEngine.EventSystems;
using Cyrivan.GameUtilsNs;
using Cyrivan.ItemDropNs;

namespace Cyrivan.UISystemNs.MainMenu.PackageUI
{
    public class PackageUICtr : PackageUIBase, IMainMenuUI
    {
        /// <summary>
        /// Esc is refused while the delete window is open or an exchange is in progress, so those
        /// modes must be closed through their own paths first.
        /// </summary>
        bool IMainMenuUI.CanEsc { get { return !itemDeleteWindow.gameObject.activeSelf && !isExchanging; } }
        bool IMainMenuUI.CanChangePage { get { return true; } }

        void IMainMenuUI.EscProcess()
        {
            itemDeleteWindow.Exit(false);
        }

        /// <summary>
        /// Page changes are always allowed and need no cleanup, so the ChangePage callback passed
        /// in is not called here.
        /// </summary>
        void IMainMenuUI.ChangePageProcess(System.Action ChangePage)
        {
        }



        public PackageUIPlayerInfo playerInfo;
        [SerializeField]
        PackageItemDelete itemDeleteWindow;
        [SerializeField]
        CanvasGroup equipCanvasGroup;
        [SerializeField]
        Transform receiveItemTrans;

        /// <summary>
        /// The panel that owns the current selection; most handlers below branch on it. It starts
        /// as none, and while it is none or Equip, the move, middle-click, split, delete and
        /// exchange paths do nothing.
        /// </summary>
        private enum SelectableBgArea
        {
            Bag,
            Itembar,
            Equip,
            none,
        }

        private SelectableBgArea curSelectArea = SelectableBgArea.none;

        /// <summary>
        /// True while the player holds an extra item for a use animation; EndAnim or OnDisable
        /// clears it and releases the item, whichever comes first.
        /// </summary>
        private bool lockItem;
        /// <summary>
        /// The running use-animation coroutine, kept so a new StartUseItemAnim can stop it before
        /// starting another.
        /// </summary>
        private Coroutine curCoroutine;

        /// <summary>
        /// Guard so the focused UI object is saved once when a delete dialog opens and restored
        /// once when it ends.
        /// </summary>
        private bool startDelete;
        private GameObject deleteLastSelect;
        /// <summary>
        /// Child widget events are hooked once here, while the bag-change and message subscriptions
        /// follow OnEnable and OnDisable.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            playerInfo.OnSelect += EquipSelect;
            playerInfo.OnUnequip += OnUnequip;
            packageGrid.OnRightClick += BagRightClick;
            playerItemBar.OnRightClick += RightClickItemBar;
        }

        /// <summary>
        /// Selects the slot visually, uses its item, then rereads the slot for the info panel,
        /// because using the item may have consumed or replaced it.
        /// </summary>
        private void RightClickItemBar(int index)
        {
            playerItemBar.SelectBgDirect(index);
            var item = Module<Player>.Self.bag.itemBar.itemBarItems[index];

            curSelectItem = item;
            UseItem(item);
            FreshItemInfo(Module<Player>.Self.bag.itemBar.itemBarItems[index], index);
        }

        /// <summary>
        /// From the bag this runs the base move; from the item bar it acts as a middle click on the
        /// selected slot instead.
        /// </summary>
        protected override void PackageToItembar(object[] o)
        {
            switch (curSelectArea)
            {
                case SelectableBgArea.Bag:
                    base.PackageToItembar(o);
                    break;
                case SelectableBgArea.Itembar:
                    playerItemBar.MiddleClick(playerItemBar.curSelectBg);
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// The info panel is refreshed for the selected bag index only when the bag is the active
        /// panel.
        /// </summary>
        protected override void PackageFreshOnTurningEnd()
        {
            base.PackageFreshOnTurningEnd();
            if (curSelectArea == SelectableBgArea.Bag)
            {
                FreshItemInfo(curSelectItemIndex);
            }
        }

        /// <summary>
        /// Bag counterpart of RightClickItemBar; the index is stored first so FreshItemInfo(index)
        /// and the later confirm paths read the same slot.
        /// </summary>
        private void BagRightClick(int index)
        {
            curSelectItemIndex = index;
            var item = GetItemObj(index);

            curSelectItem = item;
            UseItem(item);
            FreshItemInfo(index);
        }

        /// <summary>
        /// The equip hint follows curSelectItem, not the item argument, and is cleared when nothing
        /// is selected, when the selection is in the equipment panel, or when the item has no
        /// equipment component.
        /// </summary>
        public override void FreshItemInfo(ItemObject item, int index)
        {
            base.FreshItemInfo(item, index);
            if (curSelectItem != null && curSelectArea != SelectableBgArea.Equip)
            {
                var equip = curSelectItem.GetComponent<ItemEquipmentCmpt>();
                if (equip != null)
                {
                    playerInfo.SetCanEquipHint(equip);
                }
                else
                {
                    playerInfo.SetCanEquipHint(null);
                }
            }
            else
            {
                playerInfo.SetCanEquipHint(null);
            }
        }

        /// <summary>
        /// Base split runs first, then the split for the active panel.
        /// </summary>
        protected override void SplitByJoystick(object[] obj)
        {
            base.SplitByJoystick(obj);
            switch (curSelectArea)
            {
                case SelectableBgArea.Bag:
                    BagSplit();
                    break;
                case SelectableBgArea.Itembar:
                    ItemBarSplit();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs one action for each entry in the item's type array, so an item with several types
        /// triggers several actions in array order. A null item returns before the redraw;
        /// otherwise the bag page and item bar are always redrawn at the end, since the actions may
        /// remove items.
        /// </summary>
        private void UseItem(ItemObject item)
        {
            if (item == null)
            {
                return;
            }
            Debug.Log("使用物品:\t" + item.ItemBase.Name);
            for (int i = 0; i < item.ItemBase.ItemType.Length; i++)
            {
                var type = item.ItemBase.ItemType[i];
                switch (type)
                {
                    // Equipment takes the same path as the confirm message; equipment types other
                    // than helmet, cloth, shoe and accessory do nothing here.
                    case ItemType.Equipment:
                        CheckEquipOnConfirm(item);
                        break;
                    case ItemType.Food:
                        Debug.Log("hp" + Module<Player>.Self.actor.intHp);
                        Debug.Log("cp" + Module<Player>.Self.actor.intCp);
                        if (Module<Player>.Self.actor == null)
                        {
                            Debug.Log("curActor = null");
                        }
                        else
                        {
                            // The item is eaten only if the level check passes and Player.Use
                            // succeeds; the "Eat" animation then shows the held model for 0.45 s
                            // before the particle effect.
                            if (PackageManager.CheckLevel(item, false) && Module<Player>.Self.Use(item, true))
                            {
                                StartUseItemAnim(item, "Eat", null, 0.45f);
                            }
                        }
                        break;
                    case ItemType.ProductionBook:
                        Debug.Log("技能书使用:" + item.ItemBase.ID);
                        // On success one copy of the book is removed from the bag; on failure the
                        // item stays and only the failure tip shows.
                        if (Module<CompoundManager>.Self.UnLockBook(item.ItemBase.ID, true))
                        {
                            Module<Player>.Self.bag.RemoveItem(item, 1, false, true);
                            UIUtils.ShowTips(0, TextMgr.GetStr(TextConst.LearnBookSucces));
                        }
                        else
                        {
                            UIUtils.ShowTips(0, TextMgr.GetStr(TextConst.LearnBookFaild));
                        }
                        break;
                    case ItemType.BoxItem:
                        // The drop list is rolled before the box is removed. Rewards go into the
                        // bag as soon as they are shown; the viewer only displays them.
                        var drops = Module<ItemDropManager>.Self.GetDropItemList(item.GetComponent<ItemBoxItemCmpt>().DropListID);
                        Module<Player>.Self.bag.RemoveItem(item, 1, true, true);
                        // The viewer is placed at receiveItemTrans and destroys its own object
                        // when it raises EndShow.
                        var viewer = ReceiveItemViewer.AddReceiveItem(transform, receiveItemTrans.position);
                        viewer.ShowReceive(drops);
                        foreach (var ditem in drops)
                        {
                            Module<Player>.Self.bag.AddItem(ditem, true, AddItemMode.Default);
                        }
                        viewer.EndShow += delegate ()
                        {
                            Destroy(viewer.gameObject);
                        };
                        break;
                    case ItemType.FarmNormalItem:
                        // A farm piece is put down in building mode.
                        MessageManager.Instance.Dispatch("FarmBuildingState", new object[] { item.ItemDataId, null, null, false });
                        break;
                    default:
                        Debug.Log("背包使用");
                        break;
                }
            }

            FreshCurpageItem();
            playerItemBar.FreshItem();
        }

        /// <summary>
        /// Same routing as PackageToItembar: base behaviour in the bag, a middle click on the
        /// selected slot in the item bar.
        /// </summary>
        protected override void BagMiddleClick(object[] obj)
        {
            switch (curSelectArea)
            {
                case SelectableBgArea.Bag:
                    base.BagMiddleClick(obj);
                    break;
                case SelectableBgArea.Itembar:
                    playerItemBar.MiddleClick(playerItemBar.curSelectBg);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Resets the delete guard, pushes the PackageUI input solution (popped in OnDisable) and
        /// subscribes to the message and bag changes that OnDisable removes.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            startDelete = false;
            Module<InputSolutionModule>.Self.Push(SolutionType.PackageUI);
            MessageManager.Instance.Subscribe("UIOtherPackageEquip", CheckEquipOnConfirm);
            Module<Player>.Self.bag.OnBagItemChange += OnBagItemChange;
        }

        /// <summary>
        /// Virtual so subclasses can extend it; any bag change, whatever its arguments, redraws the
        /// current page.
        /// </summary>
        protected virtual void OnBagItemChange(int arg1, int arg2)
        {
            FreshCurpageItem();
        }

        /// <summary>
        /// If an earlier animation still holds the extra item, it is released first. Any running
        /// coroutine is then stopped, so only the latest use animation plays.
        /// </summary>
        private void StartUseItemAnim(ItemObject item, string animName, System.Action endCb = null, float intervalTime = -1)
        {
            if (lockItem)
            {
                Module<Player>.Self.ReleaseExtraItem();
            }
            lockItem = true;
            Module<Player>.Self.HoldExtraItem(null, false);
            if (curCoroutine != null)
            {
                StopCoroutine(curCoroutine);
            }
            curCoroutine = StartCoroutine(UseItemAnim(animName, endCb, item, intervalTime));
        }

        /// <summary>
        /// Objects from the latest animation, destroyed at the start of the next one.
        /// </summary>
        GameObject mount;
        GameObject particle;
        /// <summary>
        /// The frame yield lets the Destroy calls take effect before the model refresh. With
        /// intervalTime 0.45 the mounted model shows for 0.45 s, then effect 1000017 plays for
        /// Clamp(1.1 - 0.45) = 0.65 s, 1.1 s in all; without a positive interval it just waits 1.1
        /// s. Realtime waits keep timing independent of time scale.
        /// </summary>
        private IEnumerator UseItemAnim(string animName, System.Action endCb, ItemObject item, float intervalTime)
        {
            if (mount != null)
            {
                Destroy(mount);
            }
            if (particle != null)
            {
                Destroy(particle);
            }
            yield return null;
            playerInfo.FreshModel();
            mount = MountObj(item.ItemBase.GetMountData());
            playerInfo.ModelPlayAnimation(animName, true);

            if (intervalTime > 0)
            {
                yield return new WaitForSecondsRealtime(intervalTime);
                Destroy(mount);
                particle = Module<EffectMgr>.Self.Create(playerInfo.modelTrans, 1000017, 0f, true);
                // The effect goes on layer 12, the same layer MountObj gives mounted models, and
                // each particle system gets a UIParticleHelper.
                GameUtils.SetAllChildLayer(particle.transform, 12, false);
                var particles = particle.GetComponentsInChildren<ParticleSystem>();

                for (int i = 0; i < particles.Length; ++i)
                {
                    particles[i].gameObject.AddComponent<UIParticleHelper>();
                }
                // Past an intervalTime of 1.1 s the clamp gives 0, so the effect is destroyed at
                // once.
                yield return new WaitForSecondsRealtime(Mathf.Clamp(1.1f - intervalTime, 0, 1.1f));
                Destroy(particle);
                EndAnim(endCb);
            }
            else
            {
                yield return new WaitForSecondsRealtime(1.1f);
                EndAnim(endCb);
            }
            // The animation flag is turned off only after EndAnim has released the item and run
            // the callback.
            playerInfo.ModelPlayAnimation(animName, false);
        }

        /// <summary>
        /// Releases the extra item only if still locked, since OnDisable may already have done so,
        /// then runs the callback and refreshes the model a frame later.
        /// </summary>
        private void EndAnim(System.Action endCb)
        {
            if (lockItem)
            {
                lockItem = false;
                Module<Player>.Self.ReleaseExtraItem();
            }
            if (endCb != null)
            {
                endCb();
            }
            StartCoroutine(playerInfo.FreshModelNextFrame());
        }

        /// <summary>
        /// Loads the prefab from Resources, instantiates it and parents it under the named bone of
        /// the player model on layer 12. It returns null when the data is null, the prefab is
        /// missing or the bone isn't found.
        /// </summary>
        GameObject MountObj(MountData modelInfo)
        {
            if (modelInfo == null)
            {
                return null;
            }

            var path = modelInfo.resPath;
            var res = Resources.Load(path) as GameObject;
            if (res == null)
            {
                Debug.LogError("Not found model path " + path);
                return null;
            }
            var boneName = modelInfo.boneName;
            GameObject model = Instantiate(res);
            if (model == null) return null;

            var trans = Utils.GetChild(playerInfo.modelTrans, boneName);
            if (trans == null)
            {
                return null;
            }
            GameUtils.SetLayer(model, 12, true);
            GameUtils.AddToChild(trans.gameObject, model, true, true);
            return model;
        }

        private void OnUnequip()
        {
            FreshCurpageItem();
        }

        /// <summary>
        /// Handler for "UIOtherPackageEquip": in the bag or item bar it tries to equip the item at
        /// curSelectItemIndex, and if that isn't wearable it uses curSelectItem instead.
        /// </summary>
        private void CheckEquipOnConfirm(object[] o)
        {
            switch (curSelectArea)
            {
                case SelectableBgArea.Bag:
                case SelectableBgArea.Itembar:
                    if (!CheckEquipOnConfirm(curSelectItemIndex))
                    {
                        UseItem(curSelectItem);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// An empty slot returns false, so the message handler falls back to UseItem.
        /// </summary>
        private bool CheckEquipOnConfirm(int index)
        {
            var item = GetItemObj(index);
            if (item == null)
            {
                return false;
            }
            return CheckEquipOnConfirm(item);
        }

        /// <summary>
        /// Only helmet, cloth, shoe and accessory types equip here, at the position
        /// PackageManager.GetEquipPos picks. The result reports that the type was wearable, not
        /// whether EquipOn succeeded.
        /// </summary>
        private bool CheckEquipOnConfirm(ItemObject item)
        {
            var equip = item.GetComponent<ItemEquipmentCmpt>();
            if (equip == null)
            {
                return false;
            }
            if (equip.EquipType == ItemEquipType.Helmet
                || equip.EquipType == ItemEquipType.Cloth
                || equip.EquipType == ItemEquipType.Shoe
                || equip.EquipType == ItemEquipType.Accessory)
            {
                EquipOn(item, PackageManager.GetEquipPos(item));
                FreshCurpageItem();
                playerInfo.FreshEquip();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Indices 0 to 5 map to Head, Body, Foot and Accessory1 to Accessory3; any other index
        /// leaves the info panel unchanged. The info is shown with index -1 because the item isn't
        /// in a bag slot.
        /// </summary>
        private void EquipSelect(int index)
        {
            if (curSelectArea != SelectableBgArea.Equip)
            {
                curSelectArea = SelectableBgArea.Equip;
                ClearSelect(SelectableBgArea.Equip);
            }
            switch (index)
            {
                case 0:
                    FreshItemInfo(Module<Player>.Self.bag.EquipSlot.GetItemObect(ActorEquip.EEquipSlot.Head), -1);
                    break;
                case 1:
                    FreshItemInfo(Module<Player>.Self.bag.EquipSlot.GetItemObect(ActorEquip.EEquipSlot.Body), -1);
                    break;
                case 2:
                    FreshItemInfo(Module<Player>.Self.bag.EquipSlot.GetItemObect(ActorEquip.EEquipSlot.Foot), -1);
                    break;
                case 3:
                    FreshItemInfo(Module<Player>.Self.bag.EquipSlot.GetItemObect(ActorEquip.EEquipSlot.Accessory1), -1);
                    break;
                case 4:
                    FreshItemInfo(Module<Player>.Self.bag.EquipSlot.GetItemObect(ActorEquip.EEquipSlot.Accessory2), -1);
                    break;
                case 5:
                    FreshItemInfo(Module<Player>.Self.bag.EquipSlot.GetItemObect(ActorEquip.EEquipSlot.Accessory3), -1);
                    break;
            }
        }

        /// <summary>
        /// Switching into the bag clears the item bar and equipment highlights before the base
        /// select runs.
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
        /// Clears the highlights of the two panels other than the given one, so only one panel
        /// shows a selection.
        /// </summary>
        private void ClearSelect(SelectableBgArea area)
        {
            switch (area)
            {
                case SelectableBgArea.Bag:
                    playerItemBar.ClearSelect();
                    playerInfo.ClearSelect();
                    break;
                case SelectableBgArea.Itembar:
                    packageGrid.ClearSelect();
                    playerInfo.ClearSelect();
                    break;
                case SelectableBgArea.Equip:
                    playerItemBar.ClearSelect();
                    packageGrid.ClearSelect();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Discards the selected item if it allows it, or shows tip 100539. With nothing selected
        /// in the bag, interacting on a locked slot unlocks its row.
        /// </summary>
        public override void InteractBt()
        {
            base.InteractBt();
            if (curSelectItem != null)
            {
                if (curSelectItem.ItemBase.CanDiscard)
                {
                    DeleteItem();
                }
                else
                {
                    UIUtils.ShowTipsMode2(TextMgr.GetStr(100539), Color.white);
                }
            }
            else if (curSelectArea == SelectableBgArea.Bag)
            {
                if (!Module<Player>.Self.bag.GetItems(bagIndex).IsSlotUnlocked(curSelectItemIndex))
                {
                    UnlockRow();
                }
            }
        }



        /// <summary>
        /// Opens the delete window with the stack size as the maximum; confirm removes the chosen
        /// count from the bag page or item bar and refreshes, and both confirm and cancel end
        /// through EndDelete. The callbacks read curSelectItem and curSelectItemIndex at confirm
        /// time.
        /// </summary>
        public override void DeleteItem()
        {
            switch (curSelectArea)
            {
                case SelectableBgArea.Bag:
                    System.Action<int> dontDelete = (count) =>
                    {
                        Module<Player>.Self.bag.GetItems(bagIndex).RemoveItem(curSelectItem, count);
                        FreshCurpageItem();
                        FreshItemInfo(curSelectItemIndex);
                        EndDelete();
                    };
                    StartDelete();
                    itemDeleteWindow.Show(dontDelete, EndDelete, curSelectItem.Number, curSelectItem, null);
                    break;
                case SelectableBgArea.Itembar:
                    System.Action<int> Delete = (count) =>
                    {
                        Module<Player>.Self.bag.itemBar.RemoveItem(curSelectItem, count);
                        playerItemBar.FreshItem();
                        FreshItemInfo(Module<Player>.Self.bag.itemBar.itemBarItems[curSelectItemIndex], curSelectItemIndex);
                        EndDelete();
                    };
                    StartDelete();
                    itemDeleteWindow.Show(Delete, EndDelete, curSelectItem.Number, curSelectItem, null);
                    break;
                default:
                    break;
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
        /// After redrawing, the bag selection is reapplied by absolute index: with 30 icons per
        /// page, page 1 and slot 4 this is 4 + 1 * 30 = 34.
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
        /// Drops from an out-of-range or empty slot are ignored. Item bar, equip-slot change and
        /// equip are tried in that order and the first success wins; otherwise the source icon is
        /// re-enabled. The drag icon is always hidden and the page redrawn.
        /// </summary>
        protected override void DragEnd(int index)
        {
            if (index >= GetTableSize() || GetItemObj(index) == null)
            {
                return;
            }

            isDraging = false;
            if (CheckItemBar(index))
            {
                FreshItem(packageGrid.curPage);
                playerItemBar.FreshItem();
            }
            else if (CheckSlotChange(index))
            {
                playerInfo.FreshEquip();
            }
            else if (CheckEquip(index))
            {
                playerInfo.FreshEquip();
            }
            else
            {
                // The absolute index is turned back into an icon on the current page: index 34
                // with 30 icons on page 1 gives icon 4.
                packageGrid.allIcons[index - packageGrid.allIcons.Count * packageGrid.curPage].Enable();
            }
            dragItem.gameObject.SetActive(false);
            FreshItem(packageGrid.curPage);
        }

        /// <summary>
        /// The dragged icon must overlap a slot collider and the equipment type must match that
        /// slot. The three accessory slots are checked in order, so the first overlapping one wins.
        /// </summary>
        private bool CheckEquip(int index)
        {
            var eqcmpt = GetItemObj(index).GetComponent<ItemEquipmentCmpt>();
            if (eqcmpt == null)
            {
                return false;
            }
            if (dragItemCol.bounds.Intersects(playerInfo.colHead.bounds) && eqcmpt.EquipType == ItemEquipType.Helmet)
            {
                playerInfo.equipHead.SelectBg(true);
                return EquipOn(GetItemObj(index), ActorEquip.EEquipSlot.Head);
            }
            else if (dragItemCol.bounds.Intersects(playerInfo.colCloth.bounds) && eqcmpt.EquipType == ItemEquipType.Cloth)
            {
                playerInfo.equipCloth.SelectBg(true);
                return EquipOn(GetItemObj(index), ActorEquip.EEquipSlot.Body);
            }
            else if (dragItemCol.bounds.Intersects(playerInfo.colPants.bounds) && eqcmpt.EquipType == ItemEquipType.Shoe)
            {
                playerInfo.equipPants.SelectBg(true);
                return EquipOn(GetItemObj(index), ActorEquip.EEquipSlot.Foot);
            }
            else if (dragItemCol.bounds.Intersects(playerInfo.colAccessory[0].bounds) && eqcmpt.EquipType == ItemEquipType.Accessory)
            {
                playerInfo.equipAccessory[0].SelectBg(true);
                return EquipOn(GetItemObj(index), ActorEquip.EEquipSlot.Accessory1);
            }
            else if (dragItemCol.bounds.Intersects(playerInfo.colAccessory[1].bounds) && eqcmpt.EquipType == ItemEquipType.Accessory)
            {
                playerInfo.equipAccessory[1].SelectBg(true);
                return EquipOn(GetItemObj(index), ActorEquip.EEquipSlot.Accessory2);
            }
            else if (dragItemCol.bounds.Intersects(playerInfo.colAccessory[2].bounds) && eqcmpt.EquipType == ItemEquipType.Accessory)
            {
                playerInfo.equipAccessory[2].SelectBg(true);
                return EquipOn(GetItemObj(index), ActorEquip.EEquipSlot.Accessory3);
            }
            return false;
        }
        /// <summary>
        /// Actor and level checks must both pass. The slot then receives a new object created from
        /// the data id, and one unit of obj is removed from the bag.
        /// </summary>
        public bool EquipOn(ItemObject obj, ActorEquip.EEquipSlot slot)
        {
            if (!PackageManager.CheckActor(obj, true))
            {
                return false;
            }

            if (!PackageManager.CheckLevel(obj, true))
            {
                return false;
            }

            var tempItem = ItemObject.CreateItem(obj.ItemDataId, 0);
            Module<Player>.Self.bag.RemoveItem(obj, 1, false, true);
            Module<Player>.Self.bag.EquipSlot.SetTableSlot(slot, tempItem);
            return true;
        }



        /// <summary>
        /// Mirrors OnEnable, with module instances checked for null before use. An animation cut
        /// off mid-play still has its extra item released here.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            if (itemDeleteWindow.gameObject.activeSelf)
            {
                itemDeleteWindow.gameObject.SetActive(false);
            }

            if (Module<InputSolutionModule>.Self != null)
            {
                Module<InputSolutionModule>.Self.Pop();
            }
            if (Module<Player>.Self != null)
            {
                if (lockItem)
                {
                    lockItem = false;
                    Module<Player>.Self.ReleaseExtraItem();
                }

                Module<Player>.Self.bag.OnBagItemChange -= OnBagItemChange;
            }
            MessageManager.Instance.Unsubscribe("UIOtherPackageEquip", CheckEquipOnConfirm);
        }

        /// <summary>
        /// Repeated calls keep the first saved selection until EndDelete runs.
        /// </summary>
        private void StartDelete()
        {
            if (startDelete)
            {
                return;
            }

            startDelete = true;
            deleteLastSelect = EventSystem.current.currentSelectedGameObject;
        }

        /// <summary>
        /// Restores the first-select setup, then the object that was focused before the dialog; the
        /// guard makes repeated calls no-ops.
        /// </summary>
        private void EndDelete()
        {
            if (!startDelete)
            {
                return;
            }
            startDelete = false;
            GetComponent<UguiSetFirstSelect>().SetFirstToEventSystem();
            EventSystem.current.SetSelectedGameObject(deleteLastSelect);
        }

        /// <summary>
        /// isExchanging is set before the area check. Only for the bag or item bar is the equipment
        /// panel hidden, the source icon disabled and the source recorded in exchangeHelper.
        /// </summary>
        protected override void ExchangeSelectStart()
        {
            isExchanging = true;
            PackageItemExchangeHelper.Area area = AreaTranslate(curSelectArea);
            if (area != PackageItemExchangeHelper.Area.Max)
            {
                equipCanvasGroup.interactable = false;
                equipCanvasGroup.alpha = 0;
                switch (curSelectArea)
                {
                    case SelectableBgArea.Bag:
                        packageGrid.allIcons[curSelectItemIndex - packageGrid.allIcons.Count * packageGrid.curPage].Disable();
                        break;
                    case SelectableBgArea.Itembar:
                        playerItemBar.DisableSlot(curSelectItemIndex);
                        break;
                    default:
                        break;
                }
                exchangeHelper.SetFromInfo(area, curSelectItemIndex, bagIndex);
                base.ExchangeSelectStart();
            }
        }


        /// <summary>
        /// After a page turn the source icon is disabled again only if its page is shown: with 30
        /// icons, fromIndex 65 is on page 2 as icon 5.
        /// </summary>
        protected override void ExchangIconRecheck()
        {
            if (curSelectArea == SelectableBgArea.Bag)
            {
                if (exchangeHelper.fromIndex / packageGrid.allIcons.Count == packageGrid.curPage)
                {
                    packageGrid.allIcons[exchangeHelper.fromIndex - packageGrid.allIcons.Count * packageGrid.curPage].Disable();
                }
            }
        }

        /// <summary>
        /// A confirmed exchange aimed at a locked bag slot leaves exchange mode on and returns.
        /// Otherwise the equipment panel is restored and the exchange runs only when doExchange is
        /// true.
        /// </summary>
        protected override void ExchangeSelectEnd(bool doExchange)
        {
            isExchanging = false;
            PackageItemExchangeHelper.Area area = AreaTranslate(curSelectArea);
            if (AreaTranslate(curSelectArea) != PackageItemExchangeHelper.Area.Max)
            {
                if (doExchange && area == PackageItemExchangeHelper.Area.Package && !Module<Player>.Self.bag.GetItems(bagIndex).IsSlotUnlocked(curSelectItemIndex))
                {
                    isExchanging = true;
                    return;
                }
                equipCanvasGroup.interactable = true;
                equipCanvasGroup.alpha = 1;
                if (doExchange)
                {
                    exchangeHelper.Exchange(area, curSelectItemIndex, bagIndex);
                }
                base.ExchangeSelectEnd(doExchange);
            }
        }

        /// <summary>
        /// Translate from SelectableBgArea to PackageItemExchangeHelper.Area.
        /// </summary>
        PackageItemExchangeHelper.Area AreaTranslate(SelectableBgArea area)
        {
            // Max marks the equipment panel and none as areas that cannot take part in an
            // exchange.
            switch (area)
            {
                case SelectableBgArea.Bag:
                    return PackageItemExchangeHelper.Area.Package;
                case SelectableBgArea.Itembar:
                    return PackageItemExchangeHelper.Area.Itembar;
                default:
                    return PackageItemExchangeHelper.Area.Max;
            }
        }
    }
}

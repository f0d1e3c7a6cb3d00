/*
 * Keeps a player's items across a fixed array of ItemTable pages plus an ItemBar of quick slots,
 * together with money and an EquipmentBar whose displaced items come back in through
 * AddItemNoReturn. Adding first tops up existing stacks and then claims empty slots, trying item
 * bar or tables first by mode, and drops whatever still does not fit near the player. Removal
 * walks stacks in item-bar-first or table-first order until the requested count is used up. Table
 * and item bar change events are re-raised as OnBagItemChange, and Serialize and Deserialize
 * handle money, tables, equipment and item bar in that fixed order.
 */
using System.Collections.Generic;
using Cyrivan.TipsNs;
using Cyrivan.ItemDropNs;
using Cyrivan.ModuleNs;
using Cyrivan;
using System;
using System.IO;
using UnityEngine;
using Cyrivan.UISystemNs;
using Cyrivan.AudioNs;

namespace Cyrivan.ItemSystem
{
    /// <summary>
    /// 单个装备的包
    /// </summary>
    public class ItemBag
    {
        /// <summary>
        /// Number of ItemTable pages; itemTables is sized once from this and never resized.
        /// </summary>
        private const int TableCount = 1;
        /// <summary>
        /// Each table gets pageSlot times page slots, so the constructor's page count of 1 yields
        /// 40 slots per table.
        /// </summary>
        private const int pageSlot = 40;
        private ItemTable[] itemTables = new ItemTable[TableCount];

        public ItemBar itemBar;
        private int money;
        public int Money
        {
            get { return money; }
            set { money = value; }
        }

        private EquipmentBar equipSlot;
        public EquipmentBar EquipSlot { get { return equipSlot; } }

        /// <summary>
        /// True when InitItemBag ran with page 1; Clear then empties the existing tables instead of
        /// rebuilding them at one page of 40 slots.
        /// </summary>
        private bool isDefaultPageCount = false;

        public ItemBag()
        {
            // TableCount is passed as the page count, so each table gets 40 slots, and the first
            // two rows are unlocked at no charge.
            InitItemBag(TableCount, 2);
            itemBar = new ItemBar();
            itemBar.OnItemChange += ItemChangeEvent;

            // The equipment bar hands displaced items back here; AddItemNoReturn matches its
            // callback signature by dropping AddItem's bool result.
            equipSlot = new EquipmentBar(AddItemNoReturn);
            // Re-raises every equipment change as this bag's OnEquip.
            equipSlot.onEquip += (bool equip, ActorEquip.EEquipSlot slot) => 
            {
                if (OnEquip != null)
                    OnEquip(equip, slot);
            };
        }

        public event Action<int, int> OnBagItemChange;

        public event Action OnSort;

        public event Action<int> OnMoneyChange;

        public event Action<bool, ActorEquip.EEquipSlot> OnEquip;

        public event Action EndDeserilize;

        /// <summary>
        /// 解锁所耗费金额的倍率
        /// </summary>
        /// <returns></returns>
        public float GetUnlockCostMulti()
        {
            int unlockRowCount = 0 ;
            for (int i = 0; i < itemTables.Length; i++)
            {
                unlockRowCount += itemTables[i].unlockedRow;
            }
            // Rows unlocked across all tables set the price factor: up to 2 rows gives 1, and each
            // row beyond that multiplies by 1.5, so 4 unlocked rows gives 1.5^2 = 2.25.
            float multi = unlockRowCount <= 2 ? 1f : Mathf.Pow(1.5f, unlockRowCount - 2);
            return multi;
        }

        public static int GetUnlockCostFinal(float multi)
        {

            float cost = multi * 400f;
            // The cast truncates the float before the integer division, so the price floors to a
            // multiple of 100: 3.375 * 400 = 1350 becomes 1300, while 2.25 * 400 = 900 stays 900.
            return ((int)cost / 100) * 100;
        }


        public void InitItemBag(int page = 1, int unlockRow = 2)
        {
            // Only the page count is recorded; unlockRow is applied afterwards through
            // UnlockSlotByRow without charging money.
            isDefaultPageCount = page == 1;
            for (int i = 0; i < itemTables.Length; i++)
            {
                itemTables[i] = new ItemTable(pageSlot * page);
                // Table changes are relayed through ItemChangeEvent to OnBagItemChange.
                itemTables[i].OnItemChange += ItemChangeEvent;
            }
            UnlockSlotByRow(unlockRow, false);
        }

        public void Clear()
        {
            if (isDefaultPageCount)
            {
                for (int i = 0; i < itemTables.Length; i++)
                {
                    itemTables[i].Clear();
                }
            }
            else
            {
                // A bag built with more than one page is replaced by fresh single-page tables,
                // which need their change handler attached again.
                for (int i = 0; i < itemTables.Length; i++)
                {
                    itemTables[i] = new ItemTable(pageSlot);
                    itemTables[i].OnItemChange += ItemChangeEvent;
                }
            }
            // Both paths end with the default two free rows unlocked; money is not reset here.
            UnlockSlotByRow(2, false);
            itemBar.Clear();
            equipSlot.Clear();
        }

        /// <summary>
        /// 背包数值发生更改时的回调函数
        /// </summary>
        private void ItemChangeEvent(int arg1, int arg2)
        {
            if (OnBagItemChange != null)
                OnBagItemChange(arg1, arg2);
        }

        /// <summary>
        /// 改变金钱数量
        /// </summary>
        /// <param name="baseValue">基础值</param>
        /// <param name="showTip">是否显示提示信息</param>
        /// <param name="extra">额外值</param>
        public bool ChangeMoney(int baseValue, bool showTip = true, int extra = 0)
        {
            int addValue = baseValue + extra;
            // A zero total from nonzero parts, such as 50 and -50, still passes this check and
            // raises OnMoneyChange with 0.
            if (baseValue == 0 && extra == 0)
                return false;
            int newValue = money + addValue;
            // A change that would go below zero is refused whole and money stays as it was: with
            // 100 held, a baseValue of -150 returns false.
            if (newValue < 0)
                return false;
            money = newValue;
            if (OnMoneyChange != null)
                OnMoneyChange(addValue);

            // Every branch below sends the same money tip carrying the signed total.
            if (showTip)
            {
                if (addValue > 0)
                {
                    if (extra != 0)
                        TipsMgr.Instance.Send(TextMgr.GetStr(TextConst.Money), TipsType.Number, "背包", new MoneyTip(), addValue);
                    else
                        TipsMgr.Instance.Send(TextMgr.GetStr(TextConst.Money), TipsType.Number, "背包", new MoneyTip(), addValue);
                }
                else
                {
                    if (extra != 0)
                        TipsMgr.Instance.Send(TextMgr.GetStr(TextConst.Money), TipsType.Number, "背包", new MoneyTip(), addValue);
                    else
                        TipsMgr.Instance.Send(TextMgr.GetStr(TextConst.Money), TipsType.Number, "背包", new MoneyTip(), addValue);
                }
            }
            return true;
        }

        public int GetUnlockSlotByRowGold(int unlockRowCount)
        {
            float multi = GetUnlockCostMulti();
            int gold = 0;
            for (int i = 0; i < unlockRowCount; i++)
            {
                // Each further row costs 1.5 times the previous one, starting from the current
                // factor: with 2 rows unlocked, asking for 2 more costs 400 + 600 = 1000.
                gold += GetUnlockCostFinal(multi * Mathf.Pow(1.5f, i));
            }
            return gold;
        }

        public bool CanUnlockSlotByRow(int unlockRowCount)
        {
            int needGold = GetUnlockSlotByRowGold(unlockRowCount);
            // Holding exactly the required gold counts as enough.
            if (needGold > money)
                return false;
            return true;
        }
        /// <summary>
        /// 解锁行数
        /// </summary>
        public void UnlockSlotByRow(int unlockRowCount, bool moneyUnlock = true)
        {
            if (moneyUnlock)
            {
                float multi = GetUnlockCostMulti();
                int gold = 0;
                for (int i = 0; i < unlockRowCount; i++)
                {
                    // Same pricing as GetUnlockSlotByRowGold, recomputed here.
                    gold += GetUnlockCostFinal(multi * Mathf.Pow(1.5f, i));
                }
                if (gold>money)
                {
                    // Short of money, a tip is shown and no rows are unlocked.
                    UIUtils.ShowTips(TipsLevel.Normal, TextMgr.GetStr(100129), 1f);
                    return;
                }
                // The field is changed directly, so neither OnMoneyChange nor a money tip follows
                // this charge.
                money -= gold;
            }
            for (int i = 0; i < itemTables.Length; i++)
            {
                if (unlockRowCount == 0) break;
                // UnlockRow's return value is taken as the rows still to unlock and carried on to
                // the next table; the loop stops once it reaches zero.
                unlockRowCount = itemTables[i].UnlockRow(unlockRowCount);
            }
        }

        /// <summary>
        /// 包中有几个空位
        /// </summary>
        /// <returns>返回数量</returns>
        public int GetFreeSlotCount(bool includeitembar = true)
        {
            int count = 0;
            if (includeitembar)
            {
                // Item bar free slots count only when includeitembar is true; the private AddItem
                // subtracts itemBar.GetFreeCount() from the full total to get table vacancies
                // alone.
                count += itemBar.GetFreeCount();
            }
            for (int i = 0; i < itemTables.Length; i++)
            {
                count += itemTables[i].GetVacancyCount();
            }
            return count;
        }

        public void AddItemToItembar(int id, int count = 1, bool showTips = true)
        {
            // One id and count may yield several item objects, each placed through the overload
            // below; a null result adds nothing.
            ItemObject[] itemObj = ItemObject.CreateItems(id, count);

            if (itemObj == null)
            {
                return;
            }

            foreach (var _itemObj in itemObj)
            {
                AddItemToItembar(_itemObj, showTips);
            }
        }

        public void AddItemToItembar(ItemObject item, bool showTips = true)
        {
            int freeCount = itemBar.GetFreeCount();
            // With the item bar full, the item in slot 0 is moved into the first table with a
            // vacancy to make room.
            if (freeCount == 0)
            {
                bool overflow = false;

                for (int i = 0; i < itemTables.Length; i++)
                {
                    if (itemTables[i].GetVacancyCount() > 0)
                    {
                        itemTables[i].AddItemObject(itemBar.itemBarItems[0]);//首插之前一定把容量腾出一个
                        itemBar.itemBarItems[0] = null;
                        overflow = true;
                        break;
                    }
                }

                if (overflow)
                {
                    AddItem(item, showTips, AddItemMode.ForceItemBar);
                }
                else
                {
                    // No space in bar or tables: the new item is neither added nor dropped, and
                    // the current-use index is left unchanged.
                    Debug.LogError("NoFreeSlot");
                    return;
                }
            }
            else
            {
                // The item in slot 0 moves to the first empty slot and slot 0 is cleared; later
                // empty slots only receive the null left behind.
                if (itemBar.itemBarItems[0] != null)
                {
                    for (int i = 1; i < itemBar.itemBarItems.Length; i++)
                    {
                        if (itemBar.itemBarItems[i] == null)
                        {
                            itemBar.itemBarItems[i] = itemBar.itemBarItems[0];
                            itemBar.itemBarItems[0] = null;
                        }
                    }
                }
                AddItem(item, showTips, AddItemMode.ForceItemBar);
            }
            // Selects slot 0 as the current-use slot after either successful path.
            itemBar.SetCurUseIndex(0);
        }

        public void AddItemNoReturn(ItemObject item, bool showTips = true, AddItemMode addItemMode = AddItemMode.Default)
        {
            AddItem(item, showTips, addItemMode);
        }

        /// <summary>
        /// Places the object whole into the first free item bar slot or table slot, in the order
        /// set by addItemBarFirst, without merging into existing stacks; returns false and leaves
        /// it unplaced when nothing is free.
        /// </summary>
        public bool AddItemFromSplit(ItemObject item, bool addItemBarFirst = true)
        {
            if (addItemBarFirst)
            {
                List<int> freeItembarSlot = itemBar.GetFree();
                if (freeItembarSlot.Count > 0)
                {
                    itemBar.itemBarItems[freeItembarSlot[0]] = item;
                    return true;
                }
            }
            for (int i = 0; i < itemTables.Length; i++)
            {
                if (itemTables[i].AddItemObject(item))
                    return true;
            }
            if (!addItemBarFirst)
            {
                List<int> freeItembarSlot = itemBar.GetFree();
                if (freeItembarSlot.Count > 0)
                {
                    itemBar.itemBarItems[freeItembarSlot[0]] = item;
                    return true;
                }
            }
            return false;
        }

        public void AddItems(ItemObject[] items, bool showTips = true, AddItemMode addItemMode = AddItemMode.Default)
        {
            foreach (var item in items)
            {
                AddItem(item, showTips, addItemMode);
            }
        }

        public bool AddItem(ItemObject item, bool showTips = true, AddItemMode addItemMode = AddItemMode.Default)
        {
            if (item == null)
                return false;
            // The internal add lowers item.Number as parts are stacked away, so the tip uses the
            // count captured before it.
            int originalNum = item.Number;
            bool succeed = AddItem(item, addItemMode);
            // A partial add whose remainder is dropped returns false, so no tip is shown even for
            // the part that did fit.
            if (showTips && succeed)
            {
                ShowMessage(item, originalNum);
            }
            return succeed;
        }


        private bool AddItem(ItemObject item, AddItemMode addItemMode)
        {
            // When bagFirst is true the item bar is tried first and the tables second; when false
            // the order is reversed.
            bool bagFirst = false;
            switch (addItemMode)
            {
                case AddItemMode.Default:
                    {
                        int haveSameCount = 0;
                        for (int i = 0; i < itemTables.Length; i++)
                        {
                            haveSameCount += itemTables[i].GetItemCount(item.ItemDataId);
                        }
                        // Default mode sends an id to the tables first only if some table already
                        // holds it; otherwise the item bar is tried first.
                        bagFirst = haveSameCount == 0;
                    }
                    break;
                case AddItemMode.ForceItemBar:
                    {
                        bagFirst = true;
                        break;
                    }
                case AddItemMode.ForceBag:
                    {
                        bagFirst = false;
                        break;
                    }
            }

            if (!bagFirst)
            {
                for (int i = 0; i < itemTables.Length; i++)
                {
                    // AddItemCount returns how much could not be stacked; DeleteNumber is given
                    // the stacked amount, so a stack of 30 with 20 absorbed is left at 10.
                    int remainCount = itemTables[i].AddItemCount(item.ItemBase.ID, item.Number);
                    if (remainCount == 0)
                    {
                        return true;
                    }
                    item.DeleteNumber(item.Number - remainCount);
                }

                // The difference is the tables' vacancy count alone; only when that is zero does
                // the item bar take the remainder.
                if (GetFreeSlotCount() - itemBar.GetFreeCount() != 0)
                {
                    for (int i = 0; i < itemTables.Length; i++)
                    {
                        bool succeed = itemTables[i].AddItemObject(item);
                        if (succeed)
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    //背包已满,放进热键
                    int overflowCount = itemBar.AddItemCount(item.ItemBase.ID, item.Number);
                    if (overflowCount == 0)
                        return true;
                    item.DeleteNumber(item.Number - overflowCount);
                    List<int> freeSlot = itemBar.GetFree();
                    if (freeSlot.Count > 0)
                    {
                        itemBar.SetItemObject(item, freeSlot[0]);
                        return true;
                    }
                }
                // Whatever remains after all attempts is spawned as a dropped item and the add
                // reports failure.
                DropOverFlowItem(item);
                return false;
            }
            else
            {
                //先放到物品栏热键
                int remainCount = itemBar.AddItemCount(item.ItemBase.ID, item.Number);
                if (remainCount == 0)
                {
                    return true;
                }
                item.DeleteNumber(item.Number - remainCount);

                List<int> freeSlot = itemBar.GetFree();
                if (freeSlot.Count > 0)
                {
                    itemBar.SetItemObject(item, freeSlot[0]);
                    return true;
                }
                else
                {
                    //判断背包哪里有相同种类的可以参考放置
                    for (int i = 0; i < itemTables.Length; i++)
                    {
                        remainCount = itemTables[i].AddItemCount(item.ItemBase.ID, item.Number);
                        if (remainCount == 0)
                        {
                            return true;
                        }
                        item.DeleteNumber(item.Number - remainCount);
                    }

                    //或者直接找空位
                    for (int i = 0; i < itemTables.Length; i++)
                    {
                        bool succeed = itemTables[i].AddItemObject(item);
                        if (succeed)
                        {
                            return true;
                        }
                    }
                }
                DropOverFlowItem(item);
                return false;
            }
        }

        private void ShowMessage(ItemObject item, int num)
        {
            string title;
            if (num >= 0)
            {
                title = item.ItemBase.Name;
            }
            else
            {
                title = item.ItemBase.Name;
            }

            // num is negative for removals, as passed by RemoveItem; the title is the item name in
            // both cases.
            TipsMgr.Instance.Send(title, TipsType.Number, "背包", item, num);
        }

        /// <summary>
        /// Returns true whenever CreateItems yields objects, even if some of them overflowed and
        /// were dropped.
        /// </summary>
        public bool AddItem(int id, int count = 1, bool showTips = true, AddItemMode addItemMode = AddItemMode.Default)
        {
            ItemObject[] itemObj = ItemObject.CreateItems(id, count);
            if (itemObj == null)
            {
                return false;
            }
            foreach (var _itemObj in itemObj)
            {
                AddItem(_itemObj, showTips, addItemMode);
            }
            return true;
        }

        public void AddItemList(List<IdCount> idCountList, bool showTips = true, AddItemMode addItemMode = AddItemMode.Default)
        {
            foreach (var idcount in idCountList)
            {
                AddItem(idcount.id, idcount.count, showTips, addItemMode);
            }
        }

        public void RemoveItem(int id, int count = 1, bool showTips = true, bool ItemBarFirst = true)
        {
            // Stacks come in item-bar-first or table-first order, and each is drained in turn:
            // stacks of 5 and 8 with count 10 lose 5 and then 5.
            List<ItemObject> itemObjs = GetItemObjectsByID(id, ItemBarFirst);
            if (itemObjs == null)
                return;
            // If all stacks together hold fewer than count, every one is emptied and the shortfall
            // is ignored.
            for (int i = 0; i < itemObjs.Count; i++)
            {
                if (itemObjs[i].Number >= count)
                {
                    RemoveItem(itemObjs[i], count, showTips, ItemBarFirst);
                    break;
                }
                else
                {
                    count -= itemObjs[i].Number;
                    RemoveItem(itemObjs[i], itemObjs[i].Number, showTips, ItemBarFirst);
                }
            }
        }

        public bool CanAddItemList(List<int> idList, List<int> countList)
        {
            // Lists of different lengths are treated as not addable.
            if (idList.Count != countList.Count)
            {
                return false;
            }
            // One free-slot budget, item bar included, is shared by all ids in the list.
            int freslot = GetFreeSlotCount();
            for (int i = 0; i < idList.Count; i++)
            {
                //计算可以放在原有容器中的数量
                List<ItemObject> itemObjs = GetItemObjectsByID(idList[i],true);
                int oldRemainCapapcity = 0;
                for (int j = 0; j < itemObjs.Count; j++)
                {
                    // Room left in existing stacks of this id, in item bar and tables.
                    oldRemainCapapcity += itemObjs[j].RemainCapacity();
                }
                if (oldRemainCapapcity > countList[i])
                {
                    continue;
                }
                // Slots needed for the overflow, rounded up by stack limit: count 26 with 5 room
                // and a limit of 10 needs 21/10 = 2 plus 1 = 3 slots.
                int remainPacket = (countList[i] - oldRemainCapapcity)  / Module<ItemDataMgr>.Self.GetItemBaseData(idList[i]).StackLimitedNumber
                    + ((countList[i] - oldRemainCapapcity) % Module<ItemDataMgr>.Self.GetItemBaseData(idList[i]).StackLimitedNumber == 0 ? 0 : 1);
                freslot -= remainPacket;
                if (freslot < 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Item bar first, then each table; true on the first hit.
        /// </summary>
        public bool HasIntendItem(int intendType)
        {
            if (itemBar.HasIntendItem(intendType))
            {
                return true;
            }
            foreach (var items in itemTables)
            {
                if (items.HasIntendItem(intendType))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Called with the item already reduced to what could not be placed, so only that remainder
        /// is dropped.
        /// </summary>
        private void DropOverFlowItem(ItemObject item)
        {
            TipsMgr.Instance.Send(TextMgr.GetStr(100536), TipsType.System,SystemTipType.warning);
            // The drop appears two units above the player's game position with the remaining
            // count.
            Module<ItemDropManager>.Self.CreateItemObject(item.ItemBase.ID, Module<Player>.Self.GamePos+Vector3.up*2f, true, item.Number, -2f);
        }

        public bool CanRemoveItemList(List<IdCount> idCountList)
        {
            foreach (var idCount in idCountList)
            {
                // Compares totals across item bar and tables, id by id.
                if (GetItemCount(idCount.id) < idCount.count)
                    return false;
            }
            return true;
        }

        public void RemoveItemList(List<IdCount> idCountList, bool showTips = true, bool ItemBarFirst = true)
        {
            // IdCount.SortList decides the order in which ids are removed.
            IdCount.SortList(idCountList);
            foreach (var idCount in idCountList)
            {
                RemoveItem(idCount.id, idCount.count, showTips, ItemBarFirst);
            }
        }

        public void RemoveItem(ItemObject item, int count = 1, bool showTips = true, bool ItemBarFirst = true)
        {
            if (item == null)
                return;
            // Item bar first: the item bar is checked, then each table; an item found nowhere is
            // left alone and no tip is shown.
            if (ItemBarFirst)
            {
                if (itemBar.Contains(item))
                {
                    itemBar.RemoveItem(item, count);
                }
                else
                {
                    bool contain = false;
                    for (int i = 0; i < itemTables.Length; i++)
                    {
                        if (itemTables[i].Contains(item))
                        {
                            itemTables[i].RemoveItem(item, count);
                            contain = true;
                            break;
                        }
                    }
                    if (!contain)
                        return;
                }
            }
            else
            {
                bool contain = false;
                for (int i = 0; i < itemTables.Length; i++)
                {
                    if (itemTables[i].Contains(item))
                    {
                        itemTables[i].RemoveItem(item, count);
                        contain = true;
                        break;
                    }
                }
                // Table-first mode falls back to the item bar without checking that it holds the
                // item, and the tip is shown either way.
                if (!contain)
                    itemBar.RemoveItem(item, count);
            }
            if (showTips)
            {
                ShowMessage(item, -count);
            }
        }


        public ItemObject HandObj
        {
            get
            {
                // Re-read from the item bar's current-use slot on every access.
                return itemBar.GetCurUseItem();
            }
        }

        /// <summary>
        /// 优先删除手持栏物品
        /// </summary>
        public void RemoveItemHandFirst(int itemId, int count = 1, bool showTips = true)
        {
            if (HandObj != null && HandObj.ItemDataId == itemId)
            {
                // Hand stack too small: it is emptied and the rest is taken by a normal search,
                // e.g. 3 in hand and count 5 removes 3 here and 2 below.
                if (count > HandObj.Number)
                {
                    count -= HandObj.Number;

                    RemoveItem(HandObj, HandObj.Number, showTips);

                }
                else
                {
                    RemoveItem(HandObj, count, showTips);
                    return;
                }
            }
            RemoveItem(itemId, count, showTips, true);
        }

        /// <summary>
        /// 优先删除手持栏物品
        /// </summary>
        public void RemoveItemListHandFirst(List<IdCount> idCountList, bool showTips = true)
        {
            // The counts and entries changed below belong to the list returned by CloneList, which
            // is also what gets sorted.
            List<IdCount> idCountList2 = IdCount.CloneList(idCountList);
            IdCount.SortList(idCountList2);
            if (HandObj != null)
            {
                IdCount idCount = idCountList2.Find(it => it.id == HandObj.ItemDataId);
                if (idCount != null)
                {
                    if (idCount.count > HandObj.Number)
                    {
                        idCount.count -= HandObj.Number;
                        RemoveItem(HandObj, HandObj.Number, showTips);

                    }
                    else
                    {
                        RemoveItem(HandObj, idCount.count, showTips);
                        // An entry fully covered by the hand stack is taken out so RemoveItemList
                        // does not remove it again.
                        idCountList2.Remove(idCount);
                    }
                }
            }
            RemoveItemList(idCountList2, showTips, true);
        }




        /// <summary>
        /// 根据id获取一个itemObj
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ItemObject GetItemByID(int id)
        {
            // The item bar is searched before the tables; the first match is returned, or null.
            ItemObject item = itemBar.GetItemObject(id);
            if (item == null)
            {
                for (int i = 0; i < itemTables.Length; i++)
                {
                    item = itemTables[i].GetItemObjById(id);
                    if (item != null)
                        break;
                }
            }
            return item;
        }

        public List<ItemObject> GetItemObjectsByID(int id, bool itembarFirst = true,bool includeItembar= true)
        {
            List<ItemObject> itemObjs = new List<ItemObject>();
            // includeItembar false leaves the item bar out entirely; otherwise itembarFirst only
            // decides whether its objects come before or after the tables' objects.
            if (itembarFirst && includeItembar )
            {
                itemObjs.AddRange(itemBar.GetItemObjects(id));
            }
            foreach (var itemtab in itemTables)
            {
                itemObjs.AddRange(itemtab.GetItemObjsById(id));
            }
            if (!itembarFirst && includeItembar)
            {
                itemObjs.AddRange(itemBar.GetItemObjects(id));
            }
            return itemObjs;
        }

        public bool CheckItemNotMaxByID(int id)
        {
            List<ItemObject> itemObjs = GetItemObjectsByID(id);
            foreach (var itemObj in itemObjs)
            {
                // True as soon as any stack of this id has room; room somewhere does not mean the
                // whole incoming amount fits.
                if (itemObj.RemainCapacity() != 0)
                {
                    return true;
                }
            }
            return false;
        }
        public int GetItemCount(int id)
        {
            int itemCount = 0;
            foreach (var itemtab in itemTables)
            {
                itemCount += itemtab.GetItemCount(id);
            }

            itemCount += itemBar.GetItemCount(id);
            return itemCount;
        }

        public void BagExchangeItemBar(int itemBarIndex, int bagSlotIndex, int bagIndex)
        {
            // A locked table slot makes the exchange a no-op; an empty slot on either side is
            // swapped in as null.
            if (itemTables[bagIndex].IsSlotUnlocked(bagSlotIndex))
            {
                ItemObject bagItem = itemTables[bagIndex].GetItemObj(bagSlotIndex);
                itemTables[bagIndex].SetItemObj(bagSlotIndex, itemBar.itemBarItems[itemBarIndex]);
                itemBar.SetItemObject(bagItem, itemBarIndex);
            }
        }

        public void UnequipItemBar(int itemBarIndex, int bagIndex = -1)
        {
            // The preferred table is tried first when bagIndex is non-negative, then every other
            // table; if none accepts, the item stays in the bar.
            if (bagIndex >= 0 && itemTables[bagIndex].AddItemObject(itemBar.itemBarItems[itemBarIndex]))
            {
                itemBar.SetItemObject(null, itemBarIndex);
            }
            else
            {
                for (int i = 0; i < itemTables.Length; i++)
                {
                    if (i != bagIndex && itemTables[i].AddItemObject(itemBar.itemBarItems[itemBarIndex]))
                    {
                        itemBar.SetItemObject(null, itemBarIndex);
                        break;
                    }
                }
            }
        }

        public ItemTable GetItems(int index)
        {
            return itemTables[index];
        }

        public TableSlot GetTableSlot(int tableIndex, int slotIndex)
        {
            return itemTables[tableIndex].GetTableSlot(slotIndex);
        }
        public ItemObject GetItem(int tableIndex, int slotIndex)
        {
            return itemTables[tableIndex].GetItemObj(slotIndex);
        }

        public void SetItem(int tableIndex, int slotIndex, ItemObject itemObj)
        {
            itemTables[tableIndex].SetItemObj(slotIndex, itemObj);
        }

        public int GetTableSize(int tableIndex)
        {
            return itemTables[tableIndex].Size;
        }
        //得到所有道具，包括物品栏
        public List<ItemObject> GetAllItems(bool includeItemBar = true)
        {
            List<ItemObject> itemObjs = new List<ItemObject>();
            if (includeItemBar)
            {
                for (int i = 0; i < itemBar.itemBarItems.Length; i++)
                {
                    if (itemBar.itemBarItems[i] != null)
                    {
                        itemObjs.Add(itemBar.itemBarItems[i]);
                    }
                }
            }
            for (int i = 0; i < itemTables.Length; i++)
            {
                // Only indices below UnlockedCount are read from each table.
                for (int j = 0; j < itemTables[i].UnlockedCount; j++)
                {
                    ItemObject itemObj = itemTables[i].GetItemObj(j);
                    if (itemObj != null)
                    {
                        itemObjs.Add(itemObj);
                    }
                }
            }
            return itemObjs;
        }

        public bool OwnedItem(int id)
        {
            return GetItemByID(id) != null;
        }

        public static List<ItemType> FirstSortType = new List<ItemType> { ItemType.Food, ItemType.Equipment };
        /// <summary>
        /// 单个道具箱排序
        /// </summary>
        public void SortTable(int tableIndex)
        {
            // Item bar stacks are topped up from this table before both are sorted, then OnSort
            // fires.
            SortFromTableToItembar(tableIndex);
            itemTables[tableIndex].SortTable();
            itemBar.SortItemBar();
            if (OnSort != null)
                OnSort();
        }

        /// <summary>
        /// 从包里排序到item栏放不下的物品
        /// </summary>
        /// <param name="tableIndex"></param>
        private void SortFromTableToItembar(int tableIndex)
        {
            //<id,剩余的可容纳的数量>
            Dictionary<int, int> remainCapacityCount = new Dictionary<int, int>();
            // Room left per id, summed over all partly filled item bar stacks.
            for (int i = 0; i < itemBar.itemBarItems.Length; i++)
            {

                if (itemBar.itemBarItems[i] != null && itemBar.itemBarItems[i].RemainCapacity() > 0)
                {
                    if (remainCapacityCount.ContainsKey(itemBar.itemBarItems[i].ItemDataId))
                    {
                        remainCapacityCount[itemBar.itemBarItems[i].ItemDataId] += itemBar.itemBarItems[i].RemainCapacity();
                    }
                    else
                    {
                        remainCapacityCount.Add(itemBar.itemBarItems[i].ItemDataId, itemBar.itemBarItems[i].RemainCapacity());
                    }
                }
            }

            // Every slot up to Size is visited, not just unlocked ones.
            for (int i = 0; i < itemTables[tableIndex].Size; i++)
            {
                ItemObject itemObj = itemTables[tableIndex].GetItemObj(i);
                if (itemObj == null) continue;
                if (remainCapacityCount.ContainsKey(itemObj.ItemDataId) &&
                            remainCapacityCount[itemObj.ItemDataId] > 0)
                {
                    // A table stack larger than the room gives only the room and keeps the rest:
                    // room 7 and stack 10 moves 7 and leaves 3.
                    if (itemObj.Number > remainCapacityCount[itemObj.ItemDataId])
                    {
                        itemBar.AddItemCount(itemObj.ItemDataId, remainCapacityCount[itemObj.ItemDataId]);
                        itemObj.DeleteNumber(remainCapacityCount[itemObj.ItemDataId]);
                        remainCapacityCount[itemObj.ItemDataId] = 0;
                    }
                    else
                    {
                        // Otherwise the whole stack moves, its slot is cleared and the room
                        // shrinks: room 7 and stack 4 leaves room 3.
                        itemBar.AddItemCount(itemObj.ItemDataId, itemObj.Number);
                        remainCapacityCount[itemObj.ItemDataId] -= itemObj.Number;
                        itemTables[tableIndex].SetItemObj(i, null);
                    }
                }
            }
        }

        public void Serialize(BinaryWriter w)
        {
            // Order is money, table count, each table, equipment, item bar; Deserialize reads in
            // exactly this order.
            w.Write(money);
            w.Write(itemTables.Length);
            for (int i = 0; i < itemTables.Length; i++)
            {
                itemTables[i].Serialize(w);
            }
            equipSlot.Serialize(w);
            itemBar.Serialize(w);
        }

        public void Deserialize(BinaryReader r)
        {
            money = r.ReadInt32();
            int tableLength = r.ReadInt32();
            // The stored count indexes the existing array, so it must not exceed TableCount.
            for (int i = 0; i < tableLength; i++)
            {
                itemTables[i].Deserialize(r);
            }
            equipSlot.Deserialize(r);
            itemBar.Deserialize(r);

            // Raised after every part has been read.
            if(EndDeserilize != null)
                EndDeserilize();
        }
    }
}

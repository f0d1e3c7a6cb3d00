/*
 * Stores stacks in an array of TableSlot, each with an itemObj and an unlocked flag, and unlocks
 * slots a row at a time. New stacks only go into unlocked empty slots, while counting, top-ups,
 * removal and lookups scan every slot. Count changes go through Changed, which skips zero, so
 * OnItemChange carries signed deltas. SortTable merges and reorders only the unlocked slots.
 * Serialize and Deserialize write and rebuild the size, the unlocked rows and every slot's stack,
 * in that order.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Cyrivan.ItemSystem
{
    /// <summary>
    /// A page of slots (the bag, a storage chest), unlocked a row of RowSlot at a time. Stacks
    /// that reach zero leave their slot. OnItemChange gets the item id and the signed change.
    /// </summary>
    public class ItemTable
    {
        public const int RowSlot = 8;

        TableSlot[] slots;
        /// <summary>
        /// Rows unlocked so far; setting it directly does not update the slots' flags, which only
        /// UnlockRow and Clear change.
        /// </summary>
        public int unlockedRow;

        public event Action<int, int> OnItemChange;

        public ItemTable(int size)
        {
            Resize(size);
        }

        void Resize(int size)
        {
            slots = new TableSlot[size];
            for (int i = 0; i < size; i++)
            {
                slots[i] = new TableSlot();
            }
            // Zeroes the row count but marks no slot unlocked; Deserialize calls UnlockRow right
            // after.
            unlockedRow = 0;
        }

        public int Size { get { return slots.Length; } }

        public int UnlockedCount
        {
            // Capped at the table size for a last partial row: 20 slots with 3 rows unlocked gives
            // 20, not 24.
            get { return Math.Min(unlockedRow * RowSlot, slots.Length); }
        }

        int RowCount
        {
            // Rounds up, so 20 slots make 3 rows.
            get { return (slots.Length + RowSlot - 1) / RowSlot; }
        }

        void Changed(int id, int count)
        {
            if (OnItemChange != null && count != 0)
                OnItemChange(id, count);
        }

        public void Clear()
        {
            for (int i = 0; i < slots.Length; i++)
            {
                // Size stays the same; every slot is emptied and locked again.
                slots[i].itemObj = null;
                slots[i].unlocked = false;
            }
            unlockedRow = 0;
        }

        /// <summary>
        /// Unlocks up to count more rows; returns the rows this table had no room for.
        /// </summary>
        public int UnlockRow(int count)
        {
            // Example: 20 slots, 2 rows unlocked and count 3 adds one row and returns 2.
            while (count > 0 && unlockedRow < RowCount)
            {
                unlockedRow++;
                count--;
            }
            // All slots up to UnlockedCount are marked, so earlier rows stay unlocked and the
            // flags match unlockedRow.
            for (int i = 0; i < UnlockedCount; i++)
            {
                slots[i].unlocked = true;
            }
            return count;
        }

        public bool IsSlotUnlocked(int index)
        {
            return index >= 0 && index < slots.Length && slots[index].unlocked;
        }

        public TableSlot GetTableSlot(int index)
        {
            // No bounds check, unlike GetItemObj.
            return slots[index];
        }

        /// <summary>
        /// Null past the table's end (a storage page longer than its chest asks there).
        /// </summary>
        public ItemObject GetItemObj(int index)
        {
            return index >= 0 && index < slots.Length ? slots[index].itemObj : null;
        }

        public void SetItemObj(int index, ItemObject item)
        {
            // Sets the slot directly, unlocked or not, with no event.
            slots[index].itemObj = item;
        }

        public void ExchangeIndex(int a, int b)
        {
            // Swaps stacks only; unlock flags stay with the slots and no event fires.
            ItemObject temp = slots[a].itemObj;
            slots[a].itemObj = slots[b].itemObj;
            slots[b].itemObj = temp;
        }

        public int GetVacancyCount()
        {
            int count = 0;
            for (int i = 0; i < slots.Length; i++)
            {
                // Counts only unlocked empty slots, the ones AddItemObject can fill.
                if (slots[i].unlocked && slots[i].itemObj == null)
                    count++;
            }
            return count;
        }

        public bool Contains(ItemObject item)
        {
            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i].itemObj == item)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Puts the stack in the first free unlocked slot; false when there is none.
        /// </summary>
        public bool AddItemObject(ItemObject item)
        {
            if (item == null)
                return false;
            for (int i = 0; i < slots.Length; i++)
            {
                // No merging: the stack takes a slot even if a stack of the same id has room.
                if (slots[i].unlocked && slots[i].itemObj == null)
                {
                    slots[i].itemObj = item;
                    Changed(item.ItemDataId, item.Number);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tops up the stacks of this id already here; returns what did not fit.
        /// </summary>
        public int AddItemCount(int id, int count)
        {
            int remain = count;
            // Scans locked and unlocked slots alike and never takes an empty one. Example: count 7
            // with one stack that has room for 5 grows it by 5, reports +5 and returns 2.
            for (int i = 0; i < slots.Length && remain > 0; i++)
            {
                ItemObject item = slots[i].itemObj;
                if (item != null && item.ItemDataId == id)
                {
                    int add = Math.Min(remain, item.RemainCapacity());
                    item.ChangeNumber(add);
                    remain -= add;
                }
            }
            Changed(id, count - remain);
            return remain;
        }

        public void RemoveItem(ItemObject item, int count)
        {
            for (int i = 0; i < slots.Length; i++)
            {
                // Matches by reference, and only the first slot holding the stack is touched; an
                // absent stack raises no event.
                if (slots[i].itemObj == item)
                {
                    item.DeleteNumber(count);
                    if (item.Number <= 0)
                        slots[i].itemObj = null;
                    // The event reports the count asked for, after an emptied stack has left its
                    // slot.
                    Changed(item.ItemDataId, -count);
                    return;
                }
            }
        }

        public int GetItemCount(int id)
        {
            int count = 0;
            foreach (ItemObject item in GetItemObjsById(id))
            {
                count += item.Number;
            }
            return count;
        }

        public ItemObject GetItemObjById(int id)
        {
            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i].itemObj != null && slots[i].itemObj.ItemDataId == id)
                    return slots[i].itemObj;
            }
            return null;
        }

        public List<ItemObject> GetItemObjsById(int id)
        {
            List<ItemObject> items = new List<ItemObject>();
            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i].itemObj != null && slots[i].itemObj.ItemDataId == id)
                    items.Add(slots[i].itemObj);
            }
            return items;
        }

        public bool HasIntendItem(int intendType)
        {
            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i].itemObj != null && slots[i].itemObj.ItemBase.IntendType == intendType)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Merges stacks of one id and packs the unlocked slots: the types of ItemBag.FirstSortType
        /// first in that order, then by id.
        /// </summary>
        public void SortTable()
        {
            int count = UnlockedCount;
            List<ItemObject> items = new List<ItemObject>();
            // Every unlocked slot is emptied into items; slots past UnlockedCount keep their
            // stacks.
            for (int i = 0; i < count; i++)
            {
                ItemObject item = slots[i].itemObj;
                slots[i].itemObj = null;
                if (item == null)
                    continue;
                foreach (ItemObject same in items)
                {
                    // Non-equipment stacks top up earlier kept stacks of the same id. Example with
                    // limit 10: 6 then 7 gives 10 and 3, and a stack that reaches 0 is dropped.
                    if (same.ItemDataId == item.ItemDataId && same.RemainCapacity() > 0 && item.GetComponent<ItemEquipmentCmpt>() == null)
                    {
                        int add = Math.Min(same.RemainCapacity(), item.Number);
                        same.ChangeNumber(add);
                        item.DeleteNumber(add);
                    }
                }
                if (item.Number > 0)
                    items.Add(item);
            }
            items.Sort((x, y) =>
            {
                // Sorts by rank first, meaning position in FirstSortType, then by id; stacks with
                // equal ids have no fixed order between them.
                int c = SortRank(x).CompareTo(SortRank(y));
                return c != 0 ? c : x.ItemDataId.CompareTo(y.ItemDataId);
            });
            // Written back from slot 0, leaving the rest of the unlocked slots empty.
            for (int i = 0; i < items.Count; i++)
            {
                slots[i].itemObj = items[i];
            }
        }

        static int SortRank(ItemObject item)
        {
            // The first matching type in the list wins; a stack of none of them ranks after all of
            // them.
            for (int i = 0; i < ItemBag.FirstSortType.Count; i++)
            {
                if (item.ItemBase.ContainsType(ItemBag.FirstSortType[i]))
                    return i;
            }
            return ItemBag.FirstSortType.Count;
        }

        /// <summary>
        /// Size, unlocked rows, then a presence flag and the stack for each slot.
        /// </summary>
        public void Serialize(BinaryWriter w)
        {
            w.Write(slots.Length);
            w.Write(unlockedRow);
            for (int i = 0; i < slots.Length; i++)
            {
                w.Write(slots[i].itemObj != null);
                if (slots[i].itemObj != null)
                    ItemObject.Serialize(w, slots[i].itemObj);
            }
        }

        public void Deserialize(BinaryReader r)
        {
            Resize(r.ReadInt32());
            // Resize must come first: it makes the slots and zeroes the rows. UnlockRow then marks
            // rows on the new slots and drops any the new size cannot hold.
            UnlockRow(r.ReadInt32());
            // Slots are read in order with one presence flag each, matching Serialize.
            for (int i = 0; i < slots.Length; i++)
            {
                if (r.ReadBoolean())
                    slots[i].itemObj = ItemObject.Deserialize(r);
            }
        }
    }
}

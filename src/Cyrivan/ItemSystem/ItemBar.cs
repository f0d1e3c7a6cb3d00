/*
 * Keeps the hotbar's item stacks in a fixed array, tracks which slot is in use, and raises events
 * when counts or the used slot change. Every method that adds or removes items reports the item id
 * and a signed count through Changed. Slot changes that touch the used slot fire OnUseIndexChange
 * so listeners can refresh the held item. Serialize and Deserialize store the slots with a
 * presence flag for each.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Cyrivan.ItemSystem
{
    /// <summary>
    /// The hotbar: Count slots, one of them in use (held). OnItemChange gets the item id and the
    /// signed change; OnUseIndexChange the new index.
    /// </summary>
    public class ItemBar
    {
        public const int Count = 8;

        /// <summary>
        /// Public, and replaced by Deserialize, which may make it longer than Count; the methods
        /// use its Length, not Count.
        /// </summary>
        public ItemObject[] itemBarItems = new ItemObject[Count];

        int curUseIndex;

        public event Action<int, int> OnItemChange;

        public event Action<int> OnUseIndexChange;

        public int CurUseIndex { get { return curUseIndex; } }

        void Changed(int id, int count)
        {
            // Zero changes are dropped, so a top-up that fit nothing raises no event.
            if (OnItemChange != null && count != 0)
                OnItemChange(id, count);
        }

        public void Clear()
        {
            for (int i = 0; i < itemBarItems.Length; i++)
            {
                itemBarItems[i] = null;
            }
            SetCurUseIndex(0);
        }

        public void SetCurUseIndex(int index)
        {
            // Out-of-range indexes are ignored without an event; setting the same index again
            // still fires.
            if (index < 0 || index >= itemBarItems.Length)
                return;
            curUseIndex = index;
            if (OnUseIndexChange != null)
                OnUseIndexChange(index);
        }

        public ItemObject GetCurUseItem()
        {
            // Null when the used slot is empty.
            return itemBarItems[curUseIndex];
        }

        public List<int> GetFree()
        {
            List<int> free = new List<int>();
            for (int i = 0; i < itemBarItems.Length; i++)
            {
                if (itemBarItems[i] == null)
                    free.Add(i);
            }
            return free;
        }

        public int GetFreeCount()
        {
            return GetFree().Count;
        }

        public bool Contains(ItemObject item)
        {
            // Matches by reference, so another stack of the same id does not count.
            return Array.IndexOf(itemBarItems, item) >= 0;
        }

        public void SetItemObject(ItemObject item, int index)
        {
            ItemObject old = itemBarItems[index];
            itemBarItems[index] = item;
            // The old stack is reported removed before the new one is added; putting the same
            // stack back yields -n and then +n.
            if (old != null)
                Changed(old.ItemDataId, -old.Number);
            if (item != null)
                Changed(item.ItemDataId, item.Number);
            // Fires only when the used slot now holds a different stack.
            if (index == curUseIndex && old != item && OnUseIndexChange != null)
                OnUseIndexChange(index);
        }

        /// <summary>
        /// Tops up the stacks of this id on the bar; returns what did not fit.
        /// </summary>
        public int AddItemCount(int id, int count)
        {
            // Only stacks of this id already on the bar grow, and empty slots are never filled.
            // Example: 7 items with one stack short by 5 adds 5, reports +5 and returns 2.
            int remain = count;
            for (int i = 0; i < itemBarItems.Length && remain > 0; i++)
            {
                ItemObject item = itemBarItems[i];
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
            int index = Array.IndexOf(itemBarItems, item);
            // A stack not on the bar is ignored and raises no event.
            if (index < 0)
                return;
            item.DeleteNumber(count);
            if (item.Number <= 0)
            {
                // An emptied stack leaves its slot, and if that was the used slot, listeners hear
                // of it.
                itemBarItems[index] = null;
                if (index == curUseIndex && OnUseIndexChange != null)
                    OnUseIndexChange(index);
            }
            Changed(item.ItemDataId, -count);
        }

        public ItemObject GetItemObject(int id)
        {
            foreach (ItemObject item in itemBarItems)
            {
                if (item != null && item.ItemDataId == id)
                    return item;
            }
            return null;
        }

        public List<ItemObject> GetItemObjects(int id)
        {
            List<ItemObject> items = new List<ItemObject>();
            foreach (ItemObject item in itemBarItems)
            {
                if (item != null && item.ItemDataId == id)
                    items.Add(item);
            }
            return items;
        }

        public int GetItemCount(int id)
        {
            int count = 0;
            foreach (ItemObject item in GetItemObjects(id))
            {
                count += item.Number;
            }
            return count;
        }

        public bool HasIntendItem(int intendType)
        {
            foreach (ItemObject item in itemBarItems)
            {
                if (item != null && item.ItemBase.IntendType == intendType)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Merges partial stacks of one id into the leftmost one; slots keep their places.
        /// </summary>
        public void SortItemBar()
        {
            for (int i = 0; i < itemBarItems.Length; i++)
            {
                ItemObject first = itemBarItems[i];
                // Equipment stacks are never merged into.
                if (first == null || first.GetComponent<ItemEquipmentCmpt>() != null)
                    continue;
                for (int j = i + 1; j < itemBarItems.Length && first.RemainCapacity() > 0; j++)
                {
                    ItemObject other = itemBarItems[j];
                    if (other != null && other.ItemDataId == first.ItemDataId)
                    {
                        // Example with limit 10: stacks of 6 and 7 become 10 and 3. A stack that
                        // empties leaves its slot, and the other slots keep their places.
                        int add = Math.Min(first.RemainCapacity(), other.Number);
                        first.ChangeNumber(add);
                        other.DeleteNumber(add);
                        if (other.Number <= 0)
                            itemBarItems[j] = null;
                    }
                }
            }
        }

        public void Serialize(BinaryWriter w)
        {
            w.Write(itemBarItems.Length);
            for (int i = 0; i < itemBarItems.Length; i++)
            {
                w.Write(itemBarItems[i] != null);
                if (itemBarItems[i] != null)
                    ItemObject.Serialize(w, itemBarItems[i]);
            }
        }

        public void Deserialize(BinaryReader r)
        {
            int length = r.ReadInt32();
            // At least Count slots are made; a shorter save leaves the rest empty and a longer one
            // keeps its length.
            itemBarItems = new ItemObject[Math.Max(length, Count)];
            for (int i = 0; i < length; i++)
            {
                if (r.ReadBoolean())
                    itemBarItems[i] = ItemObject.Deserialize(r);
            }
        }
    }
}

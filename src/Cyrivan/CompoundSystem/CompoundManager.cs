using System.Collections.Generic;
using System.IO;
using Cyrivan.ArchiveNs;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using Cyrivan.PlayerOperateNs;

namespace Cyrivan.CompoundSystem
{
    /// <summary>
    /// The recipes (the Compound table), one CompoundTable per category, and which books the
    /// player has learned, kept in the save.
    /// </summary>
    public class CompoundManager : ArchivableModule<CompoundManager>
    {
        CompoundTable[] tables;
        List<CompoundItem> all = new List<CompoundItem>();

        protected override void OnLoad()
        {
            base.OnLoad();
            ReadTable();
        }

        /// <summary>
        /// A new game knows no recipe.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();
            ReadTable();
        }

        void ReadTable()
        {
            tables = new CompoundTable[(int)EnumCompound.Max];
            for (int i = 0; i < tables.Length; i++)
            {
                tables[i] = new CompoundTable();
            }
            all = DbReader.Read<CompoundItem>(LocalDb.cur.ReadFullTable("Compound"));
            foreach (CompoundItem item in all)
            {
                tables[(int)item.CompoundType].AddItem(item);
            }
        }

        /// <summary>
        /// The recipes of a category; sorted puts the learned ones first, each part by book id.
        /// </summary>
        public CompoundItem[] GetCompoundItems(EnumCompound type, bool sorted = false)
        {
            CompoundItem[] items = tables[(int)type].Compounds;
            if (sorted)
            {
                System.Array.Sort(items, (x, y) => x.Unlocked != y.Unlocked ? (x.Unlocked ? -1 : 1) : x.BookID.CompareTo(y.BookID));
            }
            return items;
        }

        /// <summary>
        /// The recipe that makes an item, or null.
        /// </summary>
        public CompoundItem GetitemById(int itemId)
        {
            return all.Find(it => it.itemId == itemId);
        }

        /// <summary>
        /// Learns the recipe of a book; false when no recipe has that book or it is known already.
        /// </summary>
        public bool UnLockBook(int bookId, bool showTips)
        {
            CompoundItem item = all.Find(it => it.BookID == bookId);
            if (item == null || item.Unlocked)
                return false;
            item.Unlock();
            return true;
        }

        /// <summary>
        /// How many the bag's materials make (int.MaxValue for a recipe without materials).
        /// </summary>
        public int GetCompoundCount(CompoundItem item, OperateType type)
        {
            int count = int.MaxValue;
            foreach (ItemObject require in new ItemObject[] { item.RequireItem1, item.RequireItem2, item.RequireItem3 })
            {
                if (require != null && require.Number > 0)
                    count = System.Math.Min(count, Module<Player>.Self.bag.GetItemCount(require.ItemDataId) / require.Number);
            }
            return count;
        }

        public bool CheckMatEnough(CompoundItem item, OperateType type, int count = 1)
        {
            return item != null && GetCompoundCount(item, type) >= count;
        }

        /// <summary>
        /// The learned books' ids.
        /// </summary>
        protected override void Serialize(BinaryWriter w)
        {
            List<CompoundItem> learned = all.FindAll(it => it.Unlocked);
            w.Write(learned.Count);
            foreach (CompoundItem item in learned)
            {
                w.Write(item.BookID);
            }
        }

        protected override void Deserialize(BinaryReader r)
        {
            int count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                int bookId = r.ReadInt32();
                CompoundItem item = all.Find(it => it.BookID == bookId);
                if (item != null)
                    item.Unlock();
            }
        }
    }
}

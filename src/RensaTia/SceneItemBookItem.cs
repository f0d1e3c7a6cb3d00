/*
 * Turns a placed book into a bag item. LoadDataBase fills a static map from book id to item id out
 * of the Book_Item table. Each instance keeps its book id in step with its save record. Using the
 * book looks the id up, adds one of that item to the bag and deletes the scene item.
 */
using System.Collections.Generic;
using System.IO;
using Cyrivan;
using Cyrivan.ModuleNs;

namespace RensaTia
{
    /// <summary>
    /// A book lying in a scene (table Book_Item: which item each book is). Used, it goes into the
    /// player's bag and leaves the scene. Scripts choose which book it is.
    /// </summary>
    public class SceneItemBookItem : SceneItem
    {
        private class BookData
        {
            [DbReader.DbField("id", ',')]
            public int id;
            [DbReader.DbField("item_id", ',')]
            public int itemId;
        }

        /// <summary>
        /// Shared by every book and empty until LoadDataBase runs; while it is empty, every use
        /// fails the lookup in DoSceneItemAction.
        /// </summary>
        private static Dictionary<int, int> bookItems = new Dictionary<int, int>();

        private int bookItemId;

        public static void LoadDataBase()
        {
            bookItems.Clear();
            foreach (BookData d in DbReader.Read<BookData>(LocalDb.cur.ReadFullTable("Book_Item")))
            {
                // A repeated id keeps the item of the last row read.
                bookItems[d.id] = d.itemId;
            }
        }

        public static void ClearData()
        {
            bookItems.Clear();
        }

        public void SetBookItemId(int id)
        {
            bookItemId = id;
            // Until the item has a record of this type, only the field changes.
            SceneItemBookItemData d = data as SceneItemBookItemData;
            if (d != null)
            {
                d.m_bookItemId = id;
            }
        }

        public override void InitFromData(SceneItemData data)
        {
            base.InitFromData(data);
            SceneItemBookItemData d = data as SceneItemBookItemData;
            if (d != null)
            {
                bookItemId = d.m_bookItemId;
            }
        }

        public override SceneItemData GenData()
        {
            SceneItemBookItemData d = new SceneItemBookItemData();
            // Kept as data so that a later SetBookItemId also writes into this record.
            data = d;
            d.InitBaseData(this);
            d.m_bookItemId = bookItemId;
            return d;
        }

        public override void DoSceneItemAction()
        {
            int itemId;
            // An id missing from the table logs an error and leaves both the book in the scene and
            // the bag unchanged.
            if (!bookItems.TryGetValue(bookItemId, out itemId))
            {
                UnityEngine.Debug.LogError("no book " + bookItemId);
                return;
            }
            // The item goes into the bag before the scene item is deleted.
            Module<Player>.Self.bag.AddItem(itemId, 1);
            Module<SceneItemManager>.Self.DeleteSceneItem(Type, ID);
        }
    }

    public class SceneItemBookItemData : SceneItemData
    {
        public int m_bookItemId;

        public SceneItemBookItemData()
        {
            m_type = SceneItemType.BookItem;
        }

        public override void Serialize(BinaryWriter w)
        {
            base.Serialize(w);
            // Written after the base fields; Deserialize reads in this same order.
            w.Write(m_bookItemId);
        }

        public override void Deserialize(BinaryReader r, int version)
        {
            base.Deserialize(r, version);
            m_bookItemId = r.ReadInt32();
        }
    }
}

using System.Collections.Generic;
using Cyrivan;
using Cyrivan.ModuleNs;

namespace RensaTia
{
    /// <summary>
    /// One thing the player can build at a creation site (table Creation_Ref): its name and line
    /// draft, the blueprint that starts it (item and model), the model of the finished thing,
    /// whether it is picked up as an item (finish_type 0) or published (1), and the items its
    /// parts take.
    /// </summary>
    public class CreationRefData
    {
        [DbReader.DbField("id", ',')]
        public int id;
        [DbReader.DbField("name", ',')]
        public int name;
        [DbReader.DbField("line_draft", ',')]
        public string lineDraft;
        [DbReader.DbField("blueprint_id", ',')]
        public int blueprintId;
        [DbReader.DbField("blueprint_prefab", ',')]
        public string blueprintPrefab;
        [DbReader.DbField("prefab_path", ',')]
        public string prefabPath;
        [DbReader.DbField("finish_type", ',')]
        private int finish;
        [DbReader.DbField("item_id", ',')]
        public int itemId;
        [DbReader.DbField("part_items", ',')]
        public int[] partItems;

        private static Dictionary<int, CreationRefData> datas = new Dictionary<int, CreationRefData>();

        public CreationFinishType finishType
        {
            get { return (CreationFinishType)finish; }
        }

        public static void LoadDataBase()
        {
            datas.Clear();
            foreach (CreationRefData d in DbReader.Read<CreationRefData>(LocalDb.cur.ReadFullTable("Creation_Ref")))
            {
                datas[d.id] = d;
            }
        }

        public static void ClearData()
        {
            datas.Clear();
        }

        public static CreationRefData GetRefData(int id)
        {
            CreationRefData d;
            datas.TryGetValue(id, out d);
            return d;
        }

        /// <summary>
        /// Cheat: one of each part item of the first creation into the player's bag.
        /// </summary>
        public static void AddCreationMaterial0()
        {
            foreach (CreationRefData d in datas.Values)
            {
                foreach (int item in d.partItems)
                {
                    Module<Player>.Self.bag.AddItem(item, 1);
                }
                return;
            }
        }
    }
}

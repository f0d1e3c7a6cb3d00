/*
 * Loads drop lists from the Item_Drop table into a dictionary keyed by id, rolls a list into item
 * stacks, and spawns each stack as an ItemDrop game object near a position. Every spawned drop is
 * tagged with a scene name and kept in one list. That list is how ClearDropItem removes one
 * scene's drops and how OnInit destroys all of them. Rolling and spawning are separate:
 * GetDropItemList only makes ItemObjects, while Drop and Create turn them into scene objects.
 */
using System.Collections.Generic;
using UnityEngine;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;

namespace Cyrivan.ItemDropNs
{
    /// <summary>
    /// Drop lists (the Item_Drop table) and the drops lying in each scene. A drop list entry is
    /// "itemId_count_chance" with chance in percent (100 when left out); each entry is rolled on
    /// its own.
    /// </summary>
    public class ItemDropManager : Module<ItemDropManager>
    {
        class DropData
        {
            [DbReader.DbField("id", ',')]
            public int id;

            [DbReader.DbField("items", ',')]
            public string[] items = new string[0];
        }

        /// <summary>
        /// Filled by OnLoad; a later row with the same id replaces an earlier one.
        /// </summary>
        Dictionary<int, DropData> dropDic = new Dictionary<int, DropData>();
        /// <summary>
        /// Every drop Create spawned and not yet removed; entries may test null once their object
        /// is destroyed, and ClearDropItem sweeps those out.
        /// </summary>
        List<ItemDrop> drops = new List<ItemDrop>();

        protected override void OnLoad()
        {
            base.OnLoad();
            dropDic.Clear();
            foreach (DropData data in DbReader.Read<DropData>(LocalDb.cur.ReadFullTable("Item_Drop")))
            {
                dropDic[data.id] = data;
            }
        }

        protected override void OnInit()
        {
            base.OnInit();
            // Destroys the tracked drops of every scene and forgets them all.
            foreach (ItemDrop drop in drops)
            {
                if (drop != null)
                    Object.Destroy(drop.gameObject);
            }
            drops.Clear();
        }

        /// <summary>
        /// The items one roll of the list gives; an unknown list gives none.
        /// </summary>
        public ItemObject[] GetDropItemList(int dropId, float scale = 1f)
        {
            List<ItemObject> items = new List<ItemObject>();
            DropData data;
            if (!dropDic.TryGetValue(dropId, out data))
                return items.ToArray();
            foreach (string entry in data.items)
            {
                // parts[0] is the item id and parts[1] the count; int.Parse throws on an entry
                // that is not numbers.
                string[] parts = entry.Split('_');
                // Random.Range with ints gives 0 to 99, so chance 100 always passes, 0 never does,
                // and 30 passes on rolls 0 to 29.
                int chance = parts.Length > 2 ? int.Parse(parts[2]) : 100;
                if (Random.Range(0, 100) >= chance)
                    continue;
                // Counts are scaled and rounded: 4 at scale 1.3 gives 5, and a count that rounds
                // to 0 gives nothing for that entry.
                int count = Mathf.RoundToInt(int.Parse(parts[1]) * scale);
                // CreateItems splits the count into stacks and gives null for an unknown id, which
                // is then skipped.
                ItemObject[] created = count > 0 ? ItemObject.CreateItems(int.Parse(parts[0]), count) : null;
                if (created != null)
                    items.AddRange(created);
            }
            return items.ToArray();
        }

        public ItemDrop[] DropItemListById(int dropId, Vector3 pos, float heightLimit = -1f, bool autoDisappear = true,
            string modelPath = null, string audioPath = null, bool pickable = true, float disThrottle = 1.75f,
            bool keepAnim = false, float scale = 1f)
        {
            // disThrottle is passed as the spread radius, and the drops are tagged with the
            // current scene.
            return Drop(GetDropItemList(dropId, scale), pos, disThrottle, autoDisappear, pickable, CurScene());
        }

        /// <summary>
        /// Drops for one scene, spread within radius, each showing the model at modelPath if one is
        /// given; they stay until ClearDropItem(sceneName).
        /// </summary>
        public ItemDrop[] DropItemListById(int dropId, Vector3 pos, string sceneName, float radius, bool autoDisappear,
            string audioPath, string modelPath, bool keepAnim, float disThrottle, bool pickable, float scale)
        {
            ItemDrop[] result = Drop(GetDropItemList(dropId, scale), pos, radius, autoDisappear, pickable, sceneName);
            foreach (ItemDrop drop in result)
            {
                // Each drop gets its own copy of the model as a child named Model.
                if (!string.IsNullOrEmpty(modelPath))
                    Object.Instantiate(Resources.Load<GameObject>(modelPath), drop.transform, false).name = "Model";
            }
            return result;
        }

        public ItemDrop[] DropItemListByIdWithScale(int dropId, Vector3 pos, float scale)
        {
            return Drop(GetDropItemList(dropId, scale), pos, 1.75f, true, true, CurScene());
        }

        public ItemDrop DropMoney(int count, Vector3 pos, bool autoDisappear)
        {
            ItemDrop drop = Create("Money", pos, autoDisappear, true, CurScene());
            drop.money = count;
            return drop;
        }

        /// <summary>
        /// One stack of count items of id; null for an unknown id.
        /// </summary>
        public ItemDrop CreateItemObject(int id, Vector3 pos, bool autoDisappear, int count, float pickDelay)
        {
            ItemObject item = ItemObject.CreateItem(id, count);
            if (item == null)
                return null;
            // The drop is named after the item data's Name and holds the whole stack, however
            // large.
            ItemDrop drop = Create(item.ItemBase.Name, pos, autoDisappear, true, CurScene());
            drop.Item = item;
            return drop;
        }

        /// <summary>
        /// The item's held model, or an empty object named after it when it has none.
        /// </summary>
        public GameObject CreateItemModel(int id)
        {
            ItemCommon data = Module<ItemDataMgr>.Self.GetItemBaseData(id);
            // Each step yields null when the data or mount data is missing, ending at an empty
            // GameObject.
            MountData mount = data == null ? null : data.GetMountData();
            GameObject prefab = mount == null ? null : Resources.Load<GameObject>(mount.resPath);
            GameObject model = prefab != null ? Object.Instantiate(prefab) : new GameObject();
            model.name = "Item_" + id;
            return model;
        }

        public void DestroyDropItem(ItemDrop drop)
        {
            // Removed from the list before it is destroyed, so the list never keeps a drop
            // destroyed here; a null drop is only removed.
            drops.Remove(drop);
            if (drop != null)
                Object.Destroy(drop.gameObject);
        }

        public void ClearDropItem(string sceneName)
        {
            // FindAll copies the matches, so DestroyDropItem can remove from drops while this
            // loops; null entries are swept whatever the scene.
            foreach (ItemDrop drop in drops.FindAll(it => it == null || it.sceneName == sceneName))
            {
                DestroyDropItem(drop);
            }
        }

        ItemDrop[] Drop(ItemObject[] items, Vector3 pos, float radius, bool autoDisappear, bool pickable, string sceneName)
        {
            ItemDrop[] result = new ItemDrop[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                // The offset lies in the XZ plane within radius, so drops spread on the ground
                // around pos and keep its height.
                Vector2 offset = Random.insideUnitCircle * radius;
                result[i] = Create(items[i].ItemBase.Name, pos + new Vector3(offset.x, 0f, offset.y), autoDisappear, pickable, sceneName);
                result[i].Item = items[i];
            }
            return result;
        }

        ItemDrop Create(string name, Vector3 pos, bool autoDisappear, bool pickable, string sceneName)
        {
            GameObject go = new GameObject("Drop_" + name);
            go.transform.position = pos;
            ItemDrop drop = go.AddComponent<ItemDrop>();
            drop.sceneName = sceneName;
            drop.SetAutoDisappear(autoDisappear);
            drop.SetPickable(pickable);
            // Registering here is what lets OnInit and ClearDropItem find the drop later.
            drops.Add(drop);
            return drop;
        }

        static string CurScene()
        {
            // With no ScenarioModule, drops are tagged with the empty string.
            return Module<ScenarioModule>.Self == null ? string.Empty : Module<ScenarioModule>.Self.CurrentScenarioName;
        }
    }
}

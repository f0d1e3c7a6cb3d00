using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.ItemBoxNs
{
    /// <summary>
    /// Makes item boxes in the world from their prefabs.
    /// </summary>
    public class ItemBoxModule : Module<ItemBoxModule>
    {
        /// <summary>
        /// A box from the prefab at path holding itemId, put at pos turned by rot (Euler degrees);
        /// null when the prefab has no ItemBox.
        /// </summary>
        public ItemBox Create(string path, int itemId, string sceneName, Vector3 pos, Vector3 rot, bool playActorAnim)
        {
            GameObject prefab = Resources.Load<GameObject>(path);
            if (prefab == null || prefab.GetComponent<ItemBox>() == null)
            {
                Debug.LogError("No item box at " + path);
                return null;
            }
            GameObject go = Object.Instantiate(prefab, pos, Quaternion.Euler(rot));
            go.name = prefab.name;
            ItemBox box = go.GetComponent<ItemBox>();
            box.path = path;
            box.gamePos = pos;
            box.itemId = itemId;
            box.playActorAnim = playActorAnim;
            return box;
        }
    }
}

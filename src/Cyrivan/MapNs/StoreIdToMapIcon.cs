/*
 * Maps integer ids to MapIcon values through a serialized list kept in a ScriptableObject asset.
 * The asset is loaded once from Resources and cloned into a shared instance. GetIcon does a linear
 * search for a matching id, and Check logs repeated ids.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.MapNs
{
    [CreateAssetMenu(fileName = "StoreIdToMapIcon", menuName = "Asset/StoreIdToMapIcon")]
    public class StoreIdToMapIcon : ScriptableObject
    {
        static StoreIdToMapIcon instance;
        public static StoreIdToMapIcon Instance
        {
            get
            {
                if (instance == null)
                {
                    var res = Resources.Load<StoreIdToMapIcon>("StoreIdToMapIcon");
                    // Instantiate clones the loaded asset, so later changes apply to the clone and
                    // not to the asset in Resources.
                    instance = Instantiate(res);
                }
                if (instance == null)
                {
                    Debug.LogError("StoreIdToMapIcon missing");
                }
                return instance;
            }
        }

        [SerializeField]
        List<IdIcon> groups;

        public MapIcon GetIcon(int id)
        {
            // When ids repeat, only the first matching entry counts. An unknown id gives
            // MapIcon.MAX, which the minimap treats as no icon and hides.
            var first = groups.Find(i => i.id == id);
            return first != null ? first.icon : MapIcon.MAX;
        }

        [ExposeMethod]
        public void Check()
        {
            if (groups == null)
            {
                return;
            }
            List<int> existIds = new List<int>();
            foreach (var group in groups)
            {
                // Each repeat is logged once. For ids 3, 5, 3 the output is a single "Exist:3".
                if (existIds.Contains(group.id))
                {
                    Debug.Log("Exist:" + group.id);
                }
                else
                {
                    existIds.Add(group.id);
                }
            }
        }

        [System.Serializable]
        public class IdIcon
        {
            public int id;
            public MapIcon icon;
        }
    }
}

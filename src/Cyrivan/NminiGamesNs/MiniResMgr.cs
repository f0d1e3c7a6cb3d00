/*
 * Caches prefabs by path. Load calls Resources.Load only when a path is new or its cached object
 * compares equal to null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.NminiGamesNs
{
    /// <summary>
    /// The mini-games' prefabs from Resources, each loaded once.
    /// </summary>
    public static class MiniResMgr
    {
        static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

        public static GameObject Load(string path)
        {
            GameObject prefab;
            // Unity's == null is also true for destroyed objects. A missing asset is cached as
            // null and looked up again on every call.
            if (!loaded.TryGetValue(path, out prefab) || prefab == null)
            {
                prefab = Resources.Load<GameObject>(path);
                loaded[path] = prefab;
            }
            return prefab;
        }
    }
}

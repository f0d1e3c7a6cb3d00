/*
 * Offers GameUtils' child and script helpers as extension methods on GameObject, so code can write
 * go.AddChild(path) instead of GameUtils.AddChild(go, path). Each method forwards its arguments,
 * defaults included, unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// GameUtils' child helpers (and its script clearing) as extension methods of the object.
    /// </summary>
    public static class GameObjectEx
    {
        public static GameObject AddChild(this GameObject parent, string childPath, bool disableWhenLoad = false)
        {
            return GameUtils.AddChild(parent, childPath, disableWhenLoad);
        }

        public static GameObject AddChild(this GameObject parent, GameObject prefab, bool dontActive = false)
        {
            return GameUtils.AddChild(parent, prefab, dontActive);
        }

        /// <summary>
        /// resetPos and resetRot default to true here before being forwarded.
        /// </summary>
        public static GameObject AddToChild(this GameObject parent, GameObject child, bool resetPos = true, bool resetRot = true)
        {
            return GameUtils.AddToChild(parent, child, resetPos, resetRot);
        }

        public static void ClearChildren(this GameObject go)
        {
            GameUtils.ClearChildren(go);
        }

        public static void ClearMono(this GameObject obj, List<string> exclude)
        {
            GameUtils.ClearMono(obj, exclude);
        }
    }
}

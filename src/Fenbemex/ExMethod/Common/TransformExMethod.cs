using UnityEngine;

namespace Fenbemex.ExMethod.Common
{
    public static class TransformExMethod
    {
        /// <summary>
        /// The object's place in the hierarchy, its ancestors' names from the root down joined by
        /// '/', e.g. "Dungeon/Room_1/SpawnPoint" (the form GameObject.Find takes).
        /// </summary>
        public static string GetFullPath(this Transform transform)
        {
            string path = transform.name;
            for (Transform parent = transform.parent; parent != null; parent = parent.parent)
            {
                path = parent.name + "/" + path;
            }
            return path;
        }
    }
}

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

        /// <summary>
        /// The component T of the first object named name below the transform, at any depth
        /// (hidden ones too); null if there is none.
        /// </summary>
        public static T FindAllChild<T>(this Transform transform, string name) where T : Component
        {
            foreach (Transform child in transform.GetComponentsInChildren<Transform>(true))
            {
                if (child != transform && child.name == name)
                {
                    return child.GetComponent<T>();
                }
            }
            return null;
        }
    }
}

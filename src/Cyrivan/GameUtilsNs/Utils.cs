using UnityEngine;

namespace Cyrivan.GameUtilsNs
{
    public static class Utils
    {
        /// <summary>
        /// The first object named name under parent, at any depth (parent itself included), or
        /// null; bones are found this way by name.
        /// </summary>
        public static Transform GetChild(Transform parent, string name)
        {
            if (parent == null)
            {
                return null;
            }
            if (parent.name == name)
            {
                return parent;
            }
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform found = GetChild(parent.GetChild(i), name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}

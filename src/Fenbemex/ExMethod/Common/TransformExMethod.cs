using UnityEngine;

namespace Fenbemex.ExMethod.Common
{
    public static class TransformExMethod
    {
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

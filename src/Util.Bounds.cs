using UnityEngine;

public static partial class Util
{
    /// <summary>
    /// The world box around the object's colliders (with includeChildren, its children's too); a
    /// box of no size at the object's position when it has none.
    /// </summary>
    public static Bounds GetWorldColliderBounds(Transform transform, bool includeChildren)
    {
        Collider[] colliders = includeChildren ? transform.GetComponentsInChildren<Collider>() : transform.GetComponents<Collider>();
        if (colliders.Length == 0)
        {
            return new Bounds(transform.position, Vector3.zero);
        }
        Bounds bounds = colliders[0].bounds;
        for (int i = 1; i < colliders.Length; i++)
        {
            bounds.Encapsulate(colliders[i].bounds);
        }
        return bounds;
    }
}

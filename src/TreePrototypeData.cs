/*
 * Tree prototype bounds: one Unity Bounds box for visibility and one for collision.
 */
using UnityEngine;

public struct TreePrototypeData
{
    public Bounds viewBounds;
    public Bounds colliderBounds;
}

using UnityEngine;

namespace Cyrivan.TreeNs
{
    /// <summary>
    /// Where and how a tree stands: position (relative to the tree parent), yaw in radians, scales
    /// and the terrain prototype it is drawn with.
    /// </summary>
    public struct TreeGeometry
    {
        public Vector3 position;
        public float rotation;
        public float widthScale;
        public float heightScale;
        public int prototypeIndex;
    }
}

using UnityEngine;

namespace Cyrivan.Maths
{
    /// <summary>
    /// An integer grid point in a plane (x, y; the voxel code uses it for x, z columns).
    /// </summary>
    public struct INTVECTOR2
    {
        public int x;
        public int y;

        public INTVECTOR2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public float Distance(INTVECTOR2 other)
        {
            float dx = x - other.x;
            float dy = y - other.y;
            return Mathf.Sqrt(dx * dx + dy * dy);
        }
    }
}

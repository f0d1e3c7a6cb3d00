using UnityEngine;

namespace Cyrivan.Maths
{
    /// <summary>
    /// An integer grid point in space (voxel coordinates).
    /// </summary>
    public struct INTVECTOR3
    {
        public int x;
        public int y;
        public int z;

        public INTVECTOR3(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static implicit operator Vector3(INTVECTOR3 v)
        {
            return new Vector3(v.x, v.y, v.z);
        }
    }
}

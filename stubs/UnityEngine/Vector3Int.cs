// Stand-in for Unity's Vector3Int: a 3D integer vector.
using System;

namespace UnityEngine
{
    [Serializable]
    public partial struct Vector3Int : IEquatable<Vector3Int>
    {
        public int x;
        public int y;
        public int z;

        public Vector3Int(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3Int zero { get { return new Vector3Int(0, 0, 0); } }
        public static Vector3Int one { get { return new Vector3Int(1, 1, 1); } }

        public static Vector3Int operator +(Vector3Int a, Vector3Int b) { return new Vector3Int(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3Int operator -(Vector3Int a, Vector3Int b) { return new Vector3Int(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static bool operator ==(Vector3Int a, Vector3Int b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Vector3Int a, Vector3Int b) { return !(a == b); }
        public static implicit operator Vector3(Vector3Int v) { return new Vector3(v.x, v.y, v.z); }

        public bool Equals(Vector3Int other) { return this == other; }
        public override bool Equals(object other) { return other is Vector3Int && Equals((Vector3Int)other); }
        public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 4) ^ (z.GetHashCode() >> 4); }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }
}

// Stand-in for Unity's Quaternion.RotateTowards: turns from toward to by at most maxDegreesDelta.
namespace UnityEngine
{
    public partial struct Quaternion
    {
        public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
        {
            float angle = Angle(from, to);
            if (angle == 0f)
            {
                return to;
            }
            return SlerpUnclamped(from, to, Mathf.Min(1f, maxDegreesDelta / angle));
        }
    }
}

using UnityEngine;

namespace Fenbemex
{
    /// <summary>
    /// Geometry the game's areas need.
    /// </summary>
    public static class FenbemexMathHelper
    {
        /// <summary>
        /// Whether the point lies inside the polygon of the given corners (in order, convex or
        /// not), seen from above (x and z). Counts how many edges a ray along +x from the point
        /// crosses: odd is inside.
        /// </summary>
        public static bool IsConcaveContain2D(Transform[] polygon, Transform point)
        {
            Vector3 p = point.position;
            bool inside = false;
            for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
            {
                Vector3 a = polygon[i].position;
                Vector3 b = polygon[j].position;
                if ((a.z > p.z) != (b.z > p.z) && p.x < (b.x - a.x) * (p.z - a.z) / (b.z - a.z) + a.x)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        /// <summary>
        /// The smallest box holding all the boxes (an empty box at the origin for none).
        /// </summary>
        public static Bounds CombineBounds(Bounds[] bounds)
        {
            if (bounds.Length == 0)
            {
                return new Bounds();
            }
            Bounds all = bounds[0];
            for (int i = 1; i < bounds.Length; i++)
            {
                all.Encapsulate(bounds[i]);
            }
            return all;
        }
    }
}

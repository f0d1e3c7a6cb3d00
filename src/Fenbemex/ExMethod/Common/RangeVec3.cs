/*
 * Holds a min and max Vector3; the constructor takes Vector2 values, so z becomes zero.
 */
using UnityEngine;

namespace Fenbemex.ExMethod.Common
{
    public struct RangeVec3
    {
        public Vector3 min;
        public Vector3 max;
        
        public RangeVec3(Vector2 min, Vector2 max)
        {
            this.min = min;
            this.max = max;
        }
    }
}

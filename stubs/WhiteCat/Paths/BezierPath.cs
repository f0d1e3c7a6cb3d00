// Stand-in for WhiteCat's BezierPath (WhiteCat.Paths): a chain of cubic Bézier segments whose
// control points are kept in local space; points, tangents and lengths are evaluated for real.
using UnityEngine;

namespace WhiteCat.Paths
{
    public class BezierPath : MonoBehaviour
    {
        /// <summary>
        /// Segment i runs from points[3i] to points[3i + 3], with points[3i + 1] and points[3i + 2]
        /// as its handles.
        /// </summary>
        public Vector3[] points = new Vector3[0];

        private const int DefaultSamples = 32;

        private int segmentCount
        {
            get { return points.Length < 4 ? 0 : (points.Length - 1) / 3; }
        }

        /// <summary>
        /// Length in world space.
        /// </summary>
        public float length
        {
            get
            {
                float sum = 0f;
                for (int i = 0; i < segmentCount; i++)
                    sum += SegmentLength(i, DefaultSamples, Space.World);
                return sum;
            }
        }

        public Vector3 GetPoint(Location location, Space space)
        {
            int i = location.segmentIndex * 3;
            float t = location.time, u = 1f - t;
            var point = u * u * u * points[i] + 3f * u * u * t * points[i + 1] + 3f * u * t * t * points[i + 2] + t * t * t * points[i + 3];
            return space == Space.World ? transform.TransformPoint(point) : point;
        }

        /// <summary>
        /// Unit direction of travel at the location; zero where the curve stands still.
        /// </summary>
        public Vector3 GetTangent(Location location, Space space)
        {
            int i = location.segmentIndex * 3;
            float t = location.time, u = 1f - t;
            var tangent = 3f * u * u * (points[i + 1] - points[i]) + 6f * u * t * (points[i + 2] - points[i + 1]) + 3f * t * t * (points[i + 3] - points[i + 2]);
            if (space == Space.World)
                tangent = transform.TransformDirection(tangent);
            return tangent.normalized;
        }

        /// <summary>
        /// The location that lies `length` along the path from its start, measured in `space`;
        /// accuracy is the sampling step as a share of a segment (0 or less: 1/32).
        /// </summary>
        public Location GetLocationByLength(float length, float accuracy, Space space)
        {
            int samples = accuracy > 0f ? Mathf.Max(1, Mathf.CeilToInt(1f / accuracy)) : DefaultSamples;
            for (int s = 0; s < segmentCount; s++)
            {
                var previous = GetPoint(new Location(s, 0f), space);
                for (int k = 1; k <= samples; k++)
                {
                    var point = GetPoint(new Location(s, (float)k / samples), space);
                    float step = Vector3.Distance(previous, point);
                    if (length <= step)
                        return new Location(s, (k - 1 + (step > 0f ? Mathf.Max(length, 0f) / step : 0f)) / samples);
                    length -= step;
                    previous = point;
                }
            }
            return new Location(Mathf.Max(segmentCount - 1, 0), 1f);
        }

        private float SegmentLength(int segment, int samples, Space space)
        {
            float sum = 0f;
            var previous = GetPoint(new Location(segment, 0f), space);
            for (int k = 1; k <= samples; k++)
            {
                var point = GetPoint(new Location(segment, (float)k / samples), space);
                sum += Vector3.Distance(previous, point);
                previous = point;
            }
            return sum;
        }
    }
}

/*
 * Draws an upright wireframe cylinder with Gizmos lines for editor visualisation, centred on the
 * given point.
 */
using UnityEngine;

namespace Cyrivan.CameraSystemNs
{
    public static class GizmosHelper
    {
        /// <summary>
        /// An upright cylinder of lines: its top and bottom circles and four sides.
        /// </summary>
        public static void DrawCylinder(Vector3 center, float radius, float height)
        {
            const int segments = 24;
            // Half the height, up and down from center, places the top and bottom rims so that
            // center is the cylinder's middle.
            Vector3 half = Vector3.up * (height * 0.5f);
            // Starts at angle zero on the +x side. Each of the 24 steps draws the chord from the
            // previous point on both rims.
            Vector3 last = center + new Vector3(radius, 0f, 0f);
            for (int i = 1; i <= segments; i++)
            {
                float a = i * Mathf.PI * 2f / segments;
                Vector3 next = center + new Vector3(Mathf.Cos(a) * radius, 0f, Mathf.Sin(a) * radius);
                Gizmos.DrawLine(last + half, next + half);
                Gizmos.DrawLine(last - half, next - half);
                // segments / 4 is 6, so vertical sides are drawn at i = 6, 12, 18 and 24, that is
                // at 90, 180, 270 and 360 degrees.
                if (i % (segments / 4) == 0)
                {
                    Gizmos.DrawLine(next + half, next - half);
                }
                last = next;
            }
        }
    }
}

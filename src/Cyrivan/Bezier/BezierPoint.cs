using UnityEngine;

namespace Cyrivan.Bezier
{
    /// <summary>
    /// A node of a BezierPath: its position and its two control points (left toward the previous
    /// node, right toward the next), kept as offsets in the node's own space.
    /// </summary>
    public class BezierPoint : MonoBehaviour
    {
        public Vector3 leftControlPoint = Vector3.back;
        public Vector3 rightControlPoint = Vector3.forward;
        public Color curveColor = Color.yellow;

        public Transform trans
        {
            get { return transform; }
        }

        public Vector3 LCPPosition
        {
            get { return transform.TransformPoint(leftControlPoint); }
        }

        public Vector3 RCPPosition
        {
            get { return transform.TransformPoint(rightControlPoint); }
        }
    }
}

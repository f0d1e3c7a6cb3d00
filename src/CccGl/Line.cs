using UnityEngine;

namespace CccGl
{
    /// <summary>
    /// A line from this object to its target, drawn in its colour while the object is active; its
    /// ends follow both objects every frame.
    /// </summary>
    public class Line : MonoBehaviour
    {
        public Color color;

        private Transform target;
        private LineRenderer lineRenderer;

        public Line SetTarget(Transform target)
        {
            this.target = target;
            return this;
        }

        void Awake()
        {
            lineRenderer = gameObject.AddComponent<LineRenderer>();
        }

        void Start()
        {
            lineRenderer.material.color = color;
        }

        void LateUpdate()
        {
            if (target == null)
            {
                return;
            }
            lineRenderer.SetPosition(0, transform.position);
            lineRenderer.SetPosition(1, target.position);
        }
    }
}

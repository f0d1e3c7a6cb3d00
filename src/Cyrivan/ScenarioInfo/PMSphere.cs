using UnityEngine;

namespace Cyrivan.ScenarioInfo
{
    /// <summary>
    /// A round area marker: radius around the object's position.
    /// </summary>
    public class PMSphere : PMArea
    {
        public float radius = 1f;

        public override float GetRadius()
        {
            return radius;
        }

        public bool IsInArea(Vector3 pos)
        {
            return (pos - transform.position).sqrMagnitude <= radius * radius;
        }
    }
}

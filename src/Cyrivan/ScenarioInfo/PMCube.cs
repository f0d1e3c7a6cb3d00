using UnityEngine;

namespace Cyrivan.ScenarioInfo
{
    /// <summary>
    /// A box-shaped area marker: size is its extent around the object's position.
    /// </summary>
    public class PMCube : PMArea
    {
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The radius of the circle that holds the box's ground rectangle.
        /// </summary>
        public override float GetRadius()
        {
            return new Vector2(size.x, size.z).magnitude / 2;
        }

        /// <summary>
        /// A random spot in the box's ground rectangle: on the ground if a ray down through the box
        /// meets it, else on the box's floor.
        /// </summary>
        public bool TryGetRandomPos(out Vector3 pos)
        {
            Vector3 local = new Vector3(Random.Range(-size.x / 2, size.x / 2), size.y / 2, Random.Range(-size.z / 2, size.z / 2));
            Vector3 top = transform.TransformPoint(local);
            RaycastHit hit;
            if (Physics.Raycast(top, Vector3.down, out hit, size.y))
            {
                pos = hit.point;
            }
            else
            {
                pos = top + Vector3.down * size.y;
            }
            return true;
        }
    }
}

// Stand-in for the A* Pathfinding Project's NavmeshCut: keeps the shape set on it; there is no
// navmesh to cut.
using UnityEngine;

namespace Pathfinding
{
    public class NavmeshCut : MonoBehaviour
    {
        public enum MeshType
        {
            Rectangle,
        }

        public MeshType type;
        public Vector3 center;
        public float height = 1f;
        public Vector2 rectangleSize = new Vector2(1f, 1f);
    }
}

// Stand-in for the A* Pathfinding Project's AstarPath: the scene's pathfinding object, named by
// the game's delegate types only.
using UnityEngine;

public class AstarPath : MonoBehaviour
{
}

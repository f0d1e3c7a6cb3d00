// Stand-in for the A* Pathfinding Project's graph and path types, which the game names only in
// the signatures of its leftover interfaces and delegates (src/Pathfinding/PathfindingEnums.cs).
namespace Pathfinding
{
    public class GraphNode
    {
    }

    public class NavGraph
    {
    }

    public class Path
    {
    }

    public class GraphUpdateObject
    {
    }

    public struct GraphHitInfo
    {
    }

    public struct Int3
    {
    }

    public struct Progress
    {
    }
}

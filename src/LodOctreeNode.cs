/// <summary>
/// A node of the voxel LOD octree, as the node-data interfaces name it.
/// </summary>
public class LodOctreeNode
{
}

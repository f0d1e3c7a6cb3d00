/// <summary>
/// The voxel terrain's chunk builder. No chunk meshes are built here, and VoxelTerrainManager
/// sets a voxel's collider as the voxel is written, so there is never a collider still pending.
/// </summary>
public static class VxTerrainChunkMgr
{
    public static bool TerrainColliderComplete
    {
        get { return true; }
    }
}

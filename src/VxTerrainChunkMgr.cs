/// <summary>
/// The voxel terrain's chunk builder. No chunk meshes or colliders are built here, so there is
/// never a collider still pending.
/// </summary>
public static class VxTerrainChunkMgr
{
    public static bool TerrainColliderComplete
    {
        get { return true; }
    }
}

/// <summary>
/// One loaded voxel chunk, as ChunkDataLoadedProcessor names it.
/// </summary>
public class VxChunkData
{
}

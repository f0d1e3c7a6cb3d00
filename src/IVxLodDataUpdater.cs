/*
 * Contract that queues a voxel coordinate together with its chunk position for a LOD data update,
 * plus a Close call.
 */
using UnityEngine;

public interface IVxLodDataUpdater
{
    void InsertUpdateCoord(int x, int y, int z, IntVector4 chunkPos);
    void Close();
}

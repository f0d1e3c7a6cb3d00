/// <summary>
/// Callback signature that receives a loaded chunk, its raw byte array and a flag telling whether
/// the chunk came from a pool.
/// </summary>
public delegate void ChunkDataLoadedProcessor(VxChunkData chunkData, byte[] chunkDataVT, bool fromPool);

/*
 * Clears voxel terrain through VoxelTerrainUtils when this object is destroyed.
 */
using UnityEngine;

public class VoxelCleaner : MonoBehaviour {
	void OnDestroy()
	{
		VoxelTerrainUtils.Clear();
	}
}

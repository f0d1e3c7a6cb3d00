using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LinqTools;

/// <summary>
/// Voxel spawner hub.
/// Description:
///   Activates one voxel spawner, picked at random by its weight.
///   Deactivates all the other voxel spawners.
/// </summary>
#pragma warning disable 0618
public class VoxelSpawnerHub : MonoBehaviour 
{
	//===============
	//   Variables
	//===============
	
	/*   Voxel Spawners   */
	public bool AutoGenerate = false;
	/// <summary>
	/// Only entries with a weight above zero can be picked; a weight of zero or less leaves that
	/// spawner switched off.
	/// </summary>
	public VoxelSpawnerMetaData[] voxelSpawnerArray;
	
	
	//=========================
	//   Runtime Initialization
	//=========================
	
	#region  RUNTIME INITIALIZATION
	// Standard Unity function which is called when the scene is started.
	void Start()
	{
		// When AutoGenerate is false, nothing changes until Generate is called by other code.
		if(AutoGenerate)
			Generate();
	}
	
	#endregion
	
	
	//============================
	//   Vegetation Map Functions
	//============================
	
	#region   VEGETATION MAP FUNCTIONS
	
	public void Generate()
	{
		//   Make sure that the spawner hub is active   //
		gameObject.SetActive(true);
		
		//   Deactivate the voxel spawners and its children   //
		for(int iSpawner = 0; iSpawner < voxelSpawnerArray.Length; iSpawner++)
		{
			// Every spawner is switched off first, so at most one stays active once the pick is
			// made.
			VoxelSpawnerMetaData spawnerMetaData = voxelSpawnerArray[iSpawner];
			
			// Entries with no GameObject are skipped here, but they still join the weighted pick
			// below when their weight is positive.
			if(spawnerMetaData.voxelSpawnerGameObject != null)
				spawnerMetaData.voxelSpawnerGameObject.SetActive(false);
		}
		
		// This filter drops entries with zero or negative weight. If none are left, both lists are
		// empty and no spawner is switched on.
		List<VoxelSpawnerMetaData> validSpawnerMetaData = voxelSpawnerArray.ToList().FindAll(it => (it.weight > 0));
		IEnumerable<GameObject> itsVoxelSpawners = validSpawnerMetaData.Select(it => it.voxelSpawnerGameObject);
		// The weights are kept in the same order as the spawners, so index i of each list refers
		// to the same entry.
		List<int> itsWeights = validSpawnerMetaData.Select(it => it.weight).ToList();
		
		// The result can be null, either from an empty list or from an entry with no GameObject,
		// so it is checked before use.
		GameObject selectedVoxelSpawner = MathUtils.RandomWeightPickOne(itsVoxelSpawners, itsWeights);
		
		//   Activate the voxel spawner picked by weight   //
		if(selectedVoxelSpawner != null)
			selectedVoxelSpawner.SetActive(true);
	}
	
	#endregion
	
	
	//================
	//   Data Structs
	//================
	
	#region   DATA STRUCTS
	
	// Serializable class for voxel spawner references.
	[System.Serializable]
	public class VoxelSpawnerMetaData
	{
		public GameObject voxelSpawnerGameObject;
		/// <summary>
		/// Relative weight, so 1 and 3 give about a 25% and a 75% chance. Zero or less leaves the
		/// entry out.
		/// </summary>
		public int weight = 1;
	}
	
	#endregion
}

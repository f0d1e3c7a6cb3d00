/*
 * Writes a named voxel artifact, scaled and rotated, at this object's position. This happens once
 * the octree's first refresh is done, and only when the current scenario has no stored dungeon
 * voxel data. Gizmos outline the bounds offset from the position, and Execute can also be run by
 * hand.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cyrivan;
using Cyrivan.ModuleNs;
using Cyrivan.DungeonModuleNs;
using Cyrivan.ScenarioNs;
using Cyrivan.ArtifactNs;

public class VoxelArtifactSpawner : MonoBehaviour
{
	public string	 	 artifactName;
	public Bounds 		 bounds 		= new Bounds(new Vector3(0, 0, 0), new Vector3(5, 5, 5));
	public Vector3		 scale 			= new Vector3(1, 1, 1);
	public Vector3		 rotation 		= new Vector3(0, 0, 0);
	public byte			 type 			= 1;
	public int			 delayFrame 	= 3;
	public bool 		 isDrawGizmos 	= true;
	
	
	private IEnumerator Start()
	{
		// Nothing is generated when saved voxel data exists for the scenario.
		if(!Module<VoxelDungeonManager>.Self.HasVoxelDungeonData(Module<ScenarioModule>.Self.CurScenarioNameForGeneration))
		{
			while(!LodOctreeMgr.self.IsFirstRefreshed)
			{
				yield return new WaitForEndOfFrame();
			}
			
			Execute();
		}
	}
	
	void OnDrawGizmos()
	{
		if(!isDrawGizmos)
			return;
		
		// Gizmo drawing forces unit scale on this object.
		transform.localScale = Vector3.one;
		var color = Gizmos.color;
		
		Gizmos.color = Color.gray;
		Gizmos.DrawWireCube(transform.position + bounds.center, bounds.size);
		
		Gizmos.color = color;
	}
	
	void OnDrawGizmosSelected()
	{
		if(!isDrawGizmos)
			return;
		
		transform.localScale = Vector3.one;
		var color = Gizmos.color;

		Gizmos.color = Color.Lerp(Color.gray, Color.white, 0.7f);
		Gizmos.DrawWireCube(transform.position + bounds.center, bounds.size);
		
		Gizmos.color = color;
	}
	
	[ExposeMethod("Manual Execute")]
	void Execute()
	{
		var artifact = ArtifactUtil.Load(artifactName);
		if(artifact == null)
		{
			// A missing artifact only logs an error, and nothing is written.
			Debug.LogError("Not found artifact data: " + artifactName);
			return;
		}
		
		// Scale is applied before rotation.
		artifact = artifact.Scale(scale);
		artifact = artifact.Rotate(rotation);
		
		artifact.Write(transform.position, type);
	}
}

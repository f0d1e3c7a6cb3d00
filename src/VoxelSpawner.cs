/*
 * Fills a box around this object with random voxels once the octree's first refresh is done,
 * picking each voxel type from typeArray. When destroyed, it erases a box twice as large, unless
 * the application is quitting or the terrain manager is gone.
 */
using UnityEngine;
using System.Collections;
using Fenbemex;
using Fenbemex.ExMethod.Collection;
using System;

public class VoxelSpawner : MonoBehaviour 
{
	/// <summary>
	/// Set on quit so that OnDestroy skips clearing during shutdown.
	/// </summary>
	private bool mApplicationIsQuit;
	
	public float xRadius = 5f;
	public float yRadius = 5f;
	public float zRadius = 5f;
	[Range(0,1f)]
	public float stuffValue = 0.5f;
	
	public float 	frequency = 0.05f;
	public byte[] 	typeArray = new byte[]{1};
	
	public byte volume = 255;
	
	public bool isDrawGizmos = true;
	
	IEnumerator Start()
	{
		while(!LodOctreeMgr.self.IsFirstRefreshed)
		{
			yield return new WaitForEndOfFrame();
		}
		
		// Uses the inspector volume, while Debug_Execute uses the default of 255.
		Execute(volume);
	}
	
	void OnApplicationQuit()
	{
		mApplicationIsQuit = true;
	}
	
	void OnDestroy()
	{
		if(mApplicationIsQuit)
			return;
		if(VoxelTerrainManager.GetInstance == null)
			return;

		ClearVoxel();
	}
	
	void OnDrawGizmos()
	{
		if(!isDrawGizmos)
			return;
		
		transform.localScale = Vector3.one;
		var color = Gizmos.color;
		Gizmos.color = Color.Lerp(Color.green, Color.black, 0.4f);
		Gizmos.DrawWireCube(transform.position, new Vector3(xRadius, yRadius, zRadius));
		Gizmos.color = color;
	}
	
	void OnDrawGizmosSelected()
	{
		if(!isDrawGizmos)
			return;
		
		transform.localScale = Vector3.one;
		var color = Gizmos.color;
		Gizmos.color = Color.green;
		Gizmos.DrawWireCube(transform.position, new Vector3(xRadius, yRadius, zRadius));
		Gizmos.color = color;
	}
	
	[ExposeMethod]
	void Debug_Execute()
	{
		Execute();
	}
	
	void Execute(byte volume = 255)
	{
		VoxelTerrainUtils.GenRandomVoxelBox(
			stuffValue, 
			transform.position.x,
			transform.position.y, 
			transform.position.z, 
			xRadius, 
			yRadius, 
			zRadius,
			()=>typeArray.RandomSelect(), 
			frequency,
			0,
			volume);
	}
	
	void ClearVoxel()
	{
		// The size is doubled here, so radius 5 clears a 10-unit box.
		var bounds = new Bounds(transform.position, new Vector3(xRadius, yRadius, zRadius) * 2);
		// Steps one unit at a time from min while below max on each axis.
		for(float ix=bounds.min.x; ix<bounds.max.x; ix++)
		{
			for(float iy=bounds.min.y; iy<bounds.max.y; iy++)
			{
				for(float iz=bounds.min.z; iz<bounds.max.z; iz++)
				{
					Vector3 targetPos = new Vector3(ix, iy, iz);
					VoxelTerrainUtils.WriteVoxel(targetPos.x, targetPos.y, targetPos.z, 1, 0);
				}
			}
		}
	}
}

/*
 * Clears a box of voxel terrain around this object three frames after it is enabled, writing one
 * voxel per unit step. The gizmos outline the same box.
 */
using UnityEngine;
using System.Collections;

public class VoxelIgnoreBox : MonoBehaviour 
{
	public float xRadius = 5f;
	public float yRadius = 5f;
	public float zRadius = 5f;
	
	public bool isDrawGizmos = true;
	
	void OnEnable() 
	{
		StartCoroutine(Execute());
	}
	
	IEnumerator Execute()
	{
		// Waits for three frame ends before writing.
		for(int i=0; i<3; i++)
			yield return new WaitForEndOfFrame();
		
		// The radius fields are used as full sizes, so xRadius 5 gives a 5-unit box that starts
		// 2.5 below the centre.
		var bounds = new Bounds(transform.position, new Vector3(xRadius, yRadius, zRadius));
		
		// Steps one unit from min while below max. For example, centre x 10 and size 5 visit 7.5,
		// 8.5, 9.5, 10.5 and 11.5.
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
	
	void OnDrawGizmos()
	{
		if(!isDrawGizmos)
			return;
		
		transform.localScale = Vector3.one;
		var color = Gizmos.color;
		
		Gizmos.color = Color.gray;
		Gizmos.DrawWireCube(transform.position, new Vector3(xRadius, yRadius, zRadius));
		
		Gizmos.color = color;
	}
	
	void OnDrawGizmosSelected()
	{
		if(!isDrawGizmos)
			return;
		
		transform.localScale = Vector3.one;
		var color = Gizmos.color;
		
		Gizmos.color = Color.Lerp(Color.gray, Color.white, 0.7f);
		Gizmos.DrawWireCube(transform.position, new Vector3(xRadius, yRadius, zRadius));
		
		Gizmos.color = color;
	}
}

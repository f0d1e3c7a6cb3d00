/*
 * Draws a vertical guide from a marker up to the first voxel surface above it, plus a label
 * showing the distance to the player. A coroutine raycasts once per frame to find that climb-out
 * point. Update eases the drawn end toward it and hides the line and tip while none is known.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Cyrivan;
using Cyrivan.ModuleNs;

public class TreasureRevealerItemLines : MonoBehaviour
{
	public bool enableLineUpdate = true;
	public LineRenderer lineRenderer;
	public Transform tipTransform;
	public TextMesh textMesh;
	public float tipTransformOffset;
	public float offset;
	
	/// <summary>
	/// Null means no surface is known. The cached value is the smoothed position actually drawn.
	/// </summary>
	private Vector3? mClimbOutPosition;
	private Vector3 mCacheClimbOutPosition;
	
	void OnEnable()
	{
		StopAllCoroutines();
		StartCoroutine(_LineUpdate());
		// Positions are local to this object, so index 0 at zero is the marker itself.
		lineRenderer.useWorldSpace = false;
	}
	
	void Update()
	{
		lineRenderer.enabled = mClimbOutPosition != null;
		tipTransform.gameObject.SetActive(mClimbOutPosition != null);
		
		if(mClimbOutPosition != null)
		{
			// Moves 20% of the remaining gap each frame.
			mCacheClimbOutPosition = Vector3.Lerp(mCacheClimbOutPosition, mClimbOutPosition.Value, 0.2f);
			
			var localPosition = transform.worldToLocalMatrix.MultiplyPoint(mCacheClimbOutPosition);
			// Keeps only the local height so the line stays vertical.
			localPosition.x = 0;
			localPosition.z = 0;
			
			lineRenderer.SetPosition(1, localPosition);
			tipTransform.localPosition = localPosition + Vector3.up * tipTransformOffset;
		}
	}
	
	IEnumerator _LineUpdate()
	{
		while(true)
		{
			yield return null;
			LineUpdate();
		}
	}
	
	void LineUpdate()
	{
		if(Module<Player>.Self == null)
			return;
		
		if(Module<Player>.Self.actor == null) 
			return;
		
		// Measured to a point 1.5 units above the player's position.
		textMesh.text = string.Format("{0:f2} m", Vector3.Distance(transform.position, Module<Player>.Self.GamePos + new Vector3(0, 1.5f, 0)));
		
		// Runs only while the player is at or above the marker.
		if(Module<Player>.Self.GamePos.y < transform.position.y) 
			return;
		if(!enableLineUpdate)
			return;
		
		RaycastHit hitInfo;
		
		var direction = -Physics.gravity.normalized;
		Physics.Raycast(new Ray(transform.position, direction), out hitInfo, 300, 1 << Layers.Voxel);
		
		if(hitInfo.transform == null)
		{
			mClimbOutPosition = null;
			return;
		}
		
		// Keeps the lowest hit: a new surface replaces the stored one only if it is not higher.
		if(mClimbOutPosition == null || mClimbOutPosition.Value.y >= hitInfo.point.y)
		{
			mClimbOutPosition = new Vector3(transform.position.x, hitInfo.point.y, transform.position.z) + direction * offset;
			lineRenderer.SetPosition(0, Vector3.zero);
		}
	}
}

/*
 * A serializable record of one placed object: name, position, rotation, scale and height.
 */
using System;
using UnityEngine;

[Serializable]
public class PlaceItemConfig
{
	[SerializeField]
	public string name;
	[SerializeField]
	public Vector3 pos;
	[SerializeField]
	public Vector3 rot;
	[SerializeField]
	public Vector3 scale;
	[SerializeField]
	public float height;
}

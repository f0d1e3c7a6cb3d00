/*
 * Shared delegate signatures for callbacks: index and float value changes, yes or no answers, UI
 * objects, target positions, transform messages and loading progress.
 */
using UnityEngine;

namespace Cyrivan.EventNs
{
	public delegate void OnValueChange(int index);

	public delegate void OnFloatValueChange(float value);
	
	public delegate void CallBack();
	
	public delegate void YesOrNo(bool yes);
	
	public delegate void UICallBack(GameObject go);

	public delegate Vector3 GetTargetPos();

	/// <summary>
	/// The remove parameter defaults to false, so callers may omit it.
	/// </summary>
	public delegate void TransformMsg(Transform target, string msg, float delay, bool remove = false);

	public delegate void LoadingInfo(float value, string info);
}

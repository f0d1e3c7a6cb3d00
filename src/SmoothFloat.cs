/*
 * Eases a float toward a target: each indexer read lerps the last output toward Value by the given
 * fraction, then keeps that output.
 */
using UnityEngine;

public struct SmoothFloat
{
	float preValue;
	float curValue;
	public float this[float _lerp]
	{
		get
		{
			float val = Mathf.Lerp (preValue, curValue, _lerp);
			preValue = val;
			return val;
		}
	}

	public float Value
	{
		get
		{
			return curValue;
		}

		set
		{
			curValue = value;
		}

	}
}

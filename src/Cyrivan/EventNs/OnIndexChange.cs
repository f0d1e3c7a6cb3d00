/*
 * Serializable Unity event type that passes one int to its listeners.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Cyrivan.EventNs
{
	[System.Serializable]
	public class OnIndexChange : UnityEvent<int>
	{
	}
}

/*
 * Declares an interface whose one method, OnEnterPool, implementers must provide.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
namespace Pathfinding.Util
{
	public interface IAstarPooledObject
	{
		void OnEnterPool();
	}
}

/*
 * A tree proxy is given its index; a tree renderer takes a begin call, instance updates by index
 * and an end call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
namespace Cyrivan.TreeNs
{
	public interface ITreeProxy
	{
		void SetTreeIndex(int index);
	}
	public interface ITreeRenderer
	{
		void BeginUpdateToTreeRender();

		void UpdateTreeInstance(int index);

		void EndUpdateTreeInstance();
	}
}

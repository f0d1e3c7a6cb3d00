/*
 * Script-engine enums for a trigger's step and a tick's result, plus a binary save-and-restore
 * contract.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Cyrivan.UISystemNs;
using RensaTia;
namespace MiraFen
{
	public enum ETriggerStep
	{
		EventListenning = 0,
		Comparing = 1,
		ActionRunning = 2,
		Finished = 3,
		/// <summary>
		/// Max equals the count of steps before it: 4.
		/// </summary>
		Max = 4,
	}
	public interface Storeable
	{
		void Store(BinaryWriter w);

		void Restore(BinaryReader r);
	}
	public enum TickResult
	{
		Running = 0,
		Finished = 1,
		Max = 2,
	}
}

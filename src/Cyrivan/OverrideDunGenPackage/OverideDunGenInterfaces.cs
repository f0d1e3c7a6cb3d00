/*
 * Contracts for a dungeon generator's listeners and room rules. A callbacker hears the start,
 * progress messages and the finish. A limit rule is initialised with the generator and returns a
 * verdict for each pair of current and next room.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
namespace Cyrivan.OverrideDunGenPackage
{
	public interface IOverideDunGen_Callbacker
	{
		void OnGenerateBegin(OverrideDunGenContext context);

		void OnGenerateUpdate(OverrideDunGenContext context, string message, object[] content);

		void OnGenerateFinished(OverrideDunGenContext context, bool isCompleted);
	}
	public interface IOverideDunGen_LimitRule
	{
		void Init(OverrideDunGen dunGen);

		bool Execute(OverrideDunGenContext context, OverrideDunGen_Room currentRoom, OverrideDunGen_Room nextRoom);
	}
}

/*
 * An object told when its scenario's name, position or active state changes.
 */
using UnityEngine;

namespace Cyrivan.ScenarioNs
{
	public interface IScenarioObject
	{
		void OnScenarioNameChanged(string sceneName);

		void OnPos(Vector3 pos);

		void OnScenarioActivate(bool active);
	}
}

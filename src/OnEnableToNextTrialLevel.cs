/*
 * Asks the trial dungeon manager to open the next floor once, in Start; OnEnable does nothing.
 */
using UnityEngine;
using Cyrivan.ModuleNs;
using Cyrivan;
using Cyrivan.DungeonModuleNs;

public class OnEnableToNextTrialLevel : MonoBehaviour
{
    void OnEnable()
    {

    }

	// Use this for initialization
	void Start ()
    {
        Module<TrialRandomDungeonManager>.Self.SetNextFloorOpen();
	}
}

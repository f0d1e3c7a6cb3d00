/*
 * When the player's actor enters this trigger, asks the trial dungeon manager to open the next
 * floor. Nothing happens while no actor exists.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.DungeonModuleNs;
using Cyrivan.ModuleNs;

public class TRD_OnTriggeredToNextFloor : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
    {
        if (Module<Player>.Self.actor == null)
            return;

        if (other.gameObject != Module<Player>.Self.actor.gameObject)
            return;

        Module<TrialRandomDungeonManager>.Self.SetNextFloorOpen();
    }
}

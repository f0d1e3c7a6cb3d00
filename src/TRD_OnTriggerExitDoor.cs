/*
 * Loads the "Main" scenario when the player's actor enters this trigger, and ignores every
 * collider while the player has no actor.
 */
using UnityEngine;
using Cyrivan;
using Cyrivan.ModuleNs;

public class TRD_OnTriggerExitDoor : MonoBehaviour
{

    public Vector3 exitPosition;

    public Vector3 exitRotation;

    void OnTriggerEnter(Collider other)
    {
        if (Module<Player>.Self.actor == null)
            return;

        if (other.gameObject != Module<Player>.Self.actor.gameObject)
            return;

        Module<Cyrivan.ScenarioNs.ScenarioModule>.Self.LoadScenario("Main");
    }
}

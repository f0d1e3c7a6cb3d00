/*
 * Sends the player to the next trial dungeon floor. This happens either from its PlayerTarget's
 * eventor (onTrigger false) or when the player's actor enters its trigger collider (onTrigger
 * true). The trigger path also needs IsOpen and canInteract; the event path checks only that the
 * player is alive.
 */
using UnityEngine;

using Cyrivan.DungeonModuleNs;

using Cyrivan;
using Cyrivan.ModuleNs;

public class NextFloorPlayerTargetInteract : MonoBehaviour
{
    public PlayerTarget playerTarget;
    public bool onTrigger = false;

    public bool IsOpen = false;

    public bool canInteract = true;

    void Awake()
    {
        if (onTrigger == false)
        {
            playerTarget.eventor += OnPlayerTargetEventorCBMethod;
        }
    }

    void OnDestroy()
    {
        if (onTrigger == false)
        {
            playerTarget.eventor -= OnPlayerTargetEventorCBMethod;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (onTrigger == false)
            return;

        if (other.gameObject != Module<Player>.Self.actor.gameObject)
            return;

        if (!Module<Player>.Self.actor.alive)
            return;

        if (IsOpen && canInteract)
            Module<TrialRandomDungeonManager>.Self.GoToNextFloor();
    }

    void OnPlayerTargetEventorCBMethod(PlayerTarget.TriggerEventArg arg)
    {
        if (!Module<Player>.Self.actor.alive)
            return;

        Module<TrialRandomDungeonManager>.Self.GoToNextFloor();
    }

    public void Open()
    {
        IsOpen = true;

        // In trigger mode the target's state is left unchanged, and IsOpen alone gates entry.
        if (onTrigger == false)
        {
            playerTarget.SetTargetEnable(true);
        }
    }
}

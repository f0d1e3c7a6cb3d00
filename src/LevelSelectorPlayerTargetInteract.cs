/*
 * Opens the level-select UI from a PlayerTarget in one of two modes set by onTrigger. When
 * onTrigger is false, it listens to the target's eventor. When it is true, it reacts to the
 * player's actor entering this object's trigger collider. Both paths need a living player and a UI
 * not already in the LevelSelect state, and both pass levelSelectorState to the new state.
 */
using UnityEngine;
using Cyrivan;

using Cyrivan.UISystemNs;
using Cyrivan.ModuleNs;

public class LevelSelectorPlayerTargetInteract : MonoBehaviour
{
    public LevelSelectorUI.StateEnum levelSelectorState;
    public PlayerTarget playerTarget;
    public bool onTrigger = false;

    public bool canInteract = true;

    void Awake()
    {
        // onTrigger is read here and again in OnDestroy, and both reads must see the same value
        // for the handler to be removed.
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

        if (UIStateMgr.Instance.currentState.type == UIStateMgr.StateType.LevelSelect)
            return;

        UIStateMgr.Instance.ChangeStateByType(UIStateMgr.StateType.LevelSelect, false, new object[] { levelSelectorState });
    }

    void OnPlayerTargetEventorCBMethod(PlayerTarget.TriggerEventArg arg)
    {
        if (!Module<Player>.Self.actor.alive)
            return;

        if (UIStateMgr.Instance.currentState.type == UIStateMgr.StateType.LevelSelect)
            return;

        // LockInteract clears canInteract, so a locked selector ignores target events.
        if (canInteract == false)
            return;

        UIStateMgr.Instance.ChangeStateByType(UIStateMgr.StateType.LevelSelect, false, new object[] { levelSelectorState });
    }

    public void Open()
    {
        playerTarget.SetTargetEnable(true);
    }

    public void LockInteract()
    {
        playerTarget.SetTargetEnable(false);
        canInteract = false;
    }

    public void UnLockInteract()
    {
        playerTarget.SetTargetEnable(true);
        canInteract = true;
    }
}

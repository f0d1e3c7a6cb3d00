using Cyrivan.InputSolutionNs;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.DoodadNs
{
    /// <summary>
    /// A bed in the scene that an ISleeper lies down on and gets up from: the player's interact
    /// lays the player down on it and sleeps till the morning (SleepModule).
    /// </summary>
    [RequireComponent(typeof(PlayerTargetMultiAction))]
    public class Bed : MonoBehaviour
    {
        private PlayerTargetMultiAction playerTarget;

        private void Start()
        {
            playerTarget = GetComponent<PlayerTargetMultiAction>();
            playerTarget.SetAction(ActionType.ActionInteract, 901603);
            playerTarget.TriggerEvent += Handler;
        }

        private void OnDestroy()
        {
            if (playerTarget != null)
                playerTarget.TriggerEvent -= Handler;
        }

        private void Handler(ActionType type)
        {
            if (((ISleeper)Module<Player>.Self.actor).SleepDown(this))
                Module<SleepModule>.Self.Sleep();
        }
    }
}

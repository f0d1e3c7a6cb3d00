/*
 * Starts the slot machine when the attached PlayerTarget raises its event. Handle disables the
 * PlayerTarget, enters SlotMachineCenter with this object and subscribes to its OnExit. On exit
 * the target is re-enabled and the handler unsubscribes, so each session leaves no subscription
 * behind.
 */
using UnityEngine;

namespace Cyrivan.MiniGameNs
{
    public class SlotMachinePlayer : MonoBehaviour
    {
        public event System.Action OnMiniGameEnd;

        private void Enter()
        {
            SetTargetEnable(false);
        }
        private void Exit()
        {
            SetTargetEnable(true);
            SlotMachineCenter.Self.OnExit -= Exit;
        }
        void SetTargetEnable(bool value)
        {
            PlayerTarget target = GetComponent<PlayerTarget>();
            if (target != null)
            {
                target.enabled = value;
            }
        }

        private void Handle(PlayerTarget.TriggerEventArg arg)
        {
            Enter();
            SlotMachineCenter.Self.Enter(gameObject);
            SlotMachineCenter.Self.OnExit += Exit;
        }

        private void Start()
        {
            PlayerTarget pt = GetComponent<PlayerTarget>();
            pt.eventor += Handle;
        }
    }
}

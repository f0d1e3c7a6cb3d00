/*
 * Binds a DryingMachine to the player interaction component on the same object. An attack puts the
 * held item into the machine and removes one from the bag. Interact collects finished items.
 * OnFresh resets the action prompts and is also subscribed to the machine's OnNeedFresh, so each
 * finished item refreshes them. Handlers are attached only when InitMachine receives a
 * DryingMachine, and OnDestroy detaches them only in that case.
 */
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using Cyrivan.InputSolutionNs;
using UnityEngine;


namespace Cyrivan.HomeNs
{
    public class DryingMachineCtr : BaseMachineCtr
    {
        #region Private Property
        private PlayerTargetMultiAction playerTarget;

        private DryingMachine dryMachine;
        #endregion

        /// <summary>
        /// Falls back to the base flag when no drying machine is bound.
        /// </summary>
        public override bool IsWorking
        {
            get
            {
                if (dryMachine == null)
                    return base.IsWorking;
                return dryMachine.Working;
            }
        }

        /// <summary>
        /// Must run before InitActionHandler, which subscribes on playerTarget.
        /// </summary>
        private void InitAction()
        {
            playerTarget = GetComponent<PlayerTargetMultiAction>();
            OnFresh();
        }

        private void InitActionHandler()
        {
            playerTarget.TriggerEvent += Handler;
            dryMachine.OnNeedFresh += OnFresh;
        }

        public override void OnDestroy()
        {
            if (dryMachine == null)
                return;

            dryMachine.OnNeedFresh -= OnFresh;
            playerTarget.TriggerEvent -= Handler;
        }

        /// <summary>
        /// Any other machine type leaves the controller bound to nothing, with no handlers
        /// attached.
        /// </summary>
        public override void InitMachine(BaseMachine machine)
        {
			base.InitMachine (machine);

            dryMachine = base.Machine as DryingMachine;
            if (dryMachine == null)
                return;
            
			InitAction ();
            InitActionHandler();
        }

		/// <summary>
		/// Both branches end with OnFresh, so the prompts match the tallies after each action.
		/// </summary>
		private void Handler(ActionType type)
		{
			if (type == ActionType.ActionAttack) {
				ItemObject item = Module<Player>.Self.bag.itemBar.GetCurUseItem();
				if (item != null)
				{
					// The item goes in before one unit is taken from the bag, and nothing happens
					// when the hand is empty.
					Machine.AddMat(item.ItemDataId);
					Module<Player>.Self.bag.RemoveItem(item.ItemDataId, 1, true, true);
				}
			}
			else if (type == ActionType.ActionInteract) {
				dryMachine.ClearDriedMats();
				OnFresh();
			}
			OnFresh();
        }

        private void OnFresh()
        {
            playerTarget.SetAction(ActionType.ActionAttack, 100799);
            
            if(dryMachine.CheckHasDryedMats())
                playerTarget.SetAction(ActionType.ActionInteract, 100799);
            else
                playerTarget.SetAction(ActionType.ActionInteract, 100799);
        }
    }
}

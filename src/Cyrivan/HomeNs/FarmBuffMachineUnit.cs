/*
 * Buff machine unit and its view controller. BufferMachine draws a fixed load of 1 from the power
 * grid, loads its data row once, and decides from the power kind and fuel left whether it can
 * work. BufferMachineCtr turns player actions into fuel feeding and start/stop toggles, and
 * refreshes the prompts after each action and whenever the machine raises OnNeedFresh.
 */
using Cyrivan.FarmNs;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.MessageSystem;

namespace Cyrivan.HomeNs
{
    public class BufferMachine : BaseMachine, IConsumer, IPowerConsumer
    {
        public BufferMachine() : base() { }

        /// <summary>
        /// Grid on/off notices are ignored here.
        /// </summary>
        void IPowerConsumer.PowerActive(bool active) { }

        int IPowerConsumer.GetLoadCount() { return 1; }

        #region Machine Management
        public BuffMachineData Machine { get; private set; }

        /// <summary>
        /// The row is loaded only once and also stored in the base data field, before base setup
        /// runs.
        /// </summary>
        protected override void OnInit()
        {
            if (Machine == null)
            {
                Machine = BuffMachineData.GetMachineData(SystemId);
                Machine.machineId = MachineId;
                data = Machine;
            }
            base.OnInit();
        }

        /// <summary>
        /// 检查机器是否可以加工
        /// </summary>
        public bool CheckCanWork()
        {
            // Wind needs nothing, Fuel needs minutes left, and PowerNet or HybridPower always
            // return false.
            if (Machine.Power == FarmMachineData.PowerType.Wind)
                return true;

            if (Machine.Power == FarmMachineData.PowerType.Fuel)
                return Machine.surplusTime > 0f;

            return false;
        }
        #endregion
    }

    public class BufferMachineCtr : BaseMachineCtr
    {
        #region Private Members
        private PlayerTargetMultiAction playerTarget;

        private BufferMachine bfMachine;
        #endregion

        public override bool IsWorking
        {
            get
            {
                // Falls back to the base flag when no buffer machine is bound.
                if (bfMachine == null)
                    return base.IsWorking;
                return bfMachine.Working;
            }
        }

        /// <summary>
        /// Must run before InitActionHandler, which subscribes on playerTarget.
        /// </summary>
        private void InitAction()
        {
			playerTarget = base.GetComponent<PlayerTargetMultiAction>();
            OnFresh();
        }

        private void InitActionHandler()
        {
            playerTarget.TriggerEvent += Handler;
            bfMachine.OnNeedFresh += OnFresh;
        }

		public override void InitMachine(BaseMachine machine)
        {
			base.InitMachine (machine);

            // Handlers are attached only when the unit is a BufferMachine.
            bfMachine = base.Machine as BufferMachine;
            if (bfMachine == null)
                return;

            InitAction();
            InitActionHandler();      
        }

        private void Handler(ActionType type)
        {
            if (type == ActionType.ActionAttack)
            {
                ItemObject item = Module<Player>.Self.bag.itemBar.GetCurUseItem();
                // Fuel is added only when PlayAnim, given whether the item is held in both hands,
                // returns true.
                if (item != null && PlayAnim(item.ItemBase.HoldInBothHands))
					Machine.AddFuel(item.ItemDataId, item.ItemBase.Energy);
            }
            else if (type == ActionType.ActionInteract)
            {
                // The banner is shown without returning, so the start/stop toggle below still
                // runs.
                if (!bfMachine.CheckCanWork())
                {
                    string str = TextMgr.GetStr(201377);
                    MessageManager.Instance.Dispatch("BannerTips", new object[] { 0, str, 1.5f, false }, DispatchType.IMME, 2f);
                }

                if (bfMachine.Working)
                    bfMachine.StopMachine();
                else
                    bfMachine.StartMachine();
            }
            OnFresh();
        }

        private void OnFresh()
        {
            // Wind returns before any prompt is set, including the interact prompt. Fuel and
            // HybridPower offer the feed prompt, and PowerNet offers none.
            switch (bfMachine.Machine.Power)
            {
                case FarmMachineData.PowerType.Wind:
                    return;
                case FarmMachineData.PowerType.Fuel:
                    playerTarget.SetAction(ActionType.ActionAttack, 201379);
                    break;
                case FarmMachineData.PowerType.PowerNet:
                    break;
                case FarmMachineData.PowerType.HybridPower:
                    playerTarget.SetAction(ActionType.ActionAttack, 201379);
                    break;
            }

            // The interact prompt shows 100797 while working and 100796 while stopped.
            if (bfMachine.Working)
                playerTarget.SetAction(ActionType.ActionInteract, 100797);
            else
                playerTarget.SetAction(ActionType.ActionInteract, 100796);
        }

        public override void OnDestroy()
        {
            // Nothing was subscribed when no buffer machine was bound.
            if (bfMachine == null)
                return;
            
			bfMachine.OnNeedFresh -= OnFresh;
			playerTarget.TriggerEvent -= Handler;
        }
    }
}

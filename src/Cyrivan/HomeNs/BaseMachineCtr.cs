using Cyrivan.HomeViewerNs;
using Cyrivan.ModuleNs;

namespace Cyrivan.HomeNs
{
    /// <summary>
    /// The in-world object of a BaseMachine: it binds to the machine its unit is.
    /// </summary>
    public class BaseMachineCtr : UnitViewer
    {
        public BaseMachine Machine { get; private set; }

        public virtual bool IsWorking
        {
            get { return false; }
        }

        public virtual void InitMachine(BaseMachine machine)
        {
            Machine = machine;
        }

        public override void SetUnit(Unit unit)
        {
            base.SetUnit(unit);
            InitMachine(unit as BaseMachine);
        }

        public virtual void OnDestroy()
        {
        }

        /// <summary>
        /// The player throws what is in hand into the machine (with both hands for a two-handed
        /// item); false when the action can't start now.
        /// </summary>
        protected bool PlayAnim(bool bothHands)
        {
            string actionStr = bothHands ? "Throw_2" : "Throw_1";
            return Module<Player>.Self.actor.TryDoAction(ACT.ACType.Animation, ACT.ACTAnimationPara.Construct(actionStr, null, null, false));
        }
    }
}

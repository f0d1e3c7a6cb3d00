using Cyrivan.HomeViewerNs;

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
    }
}

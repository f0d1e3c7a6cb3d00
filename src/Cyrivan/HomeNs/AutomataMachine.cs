using System.IO;
using Cyrivan.ModuleNs;

namespace Cyrivan.HomeNs
{
    /// <summary>
    /// An automata machine placed in the farm: its kind is the Automata row SystemId names, its
    /// work is kept by AutomataMgr under its machine id. A grid or hybrid machine draws one load
    /// from the power grid it stands on.
    /// </summary>
    public class AutomataMachine : BaseMachineUnit, IConsumer, IPowerConsumer
    {
        AutomataMachineData data;

        public int PlugType { get; private set; }

        protected override void OnInit()
        {
            base.OnInit();
            AutoMachineData row = Module<AutomataMgr>.Self.GetMachineDataById(SystemId);
            PlugType = (int)row.plugType;
            data = Module<AutomataMgr>.Self.GetMachine(MachineId, PlugType, row.level);
            if (data.IsPowerLoad)
                data.SetPowerConsumer(this);
        }

        protected override void OnTerminate()
        {
            base.OnTerminate();
            Module<AutomataMgr>.Self.RemoveMachine(MachineId);
        }

        protected override void OnDeserialize(BinaryReader r)
        {
            base.OnDeserialize(r);
            OnInit();
        }

        void IPowerConsumer.PowerActive(bool active)
        {
        }

        int IPowerConsumer.GetLoadCount()
        {
            return data != null && data.IsPowerLoad ? 1 : 0;
        }
    }
}

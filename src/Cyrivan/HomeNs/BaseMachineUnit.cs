using System.IO;
using Cyrivan.ModuleNs;

namespace Cyrivan.HomeNs
{
    /// <summary>
    /// A unit that is a machine: it gets a machine id of its own from MachineMgr, kept in the
    /// save, by which messages and menus name it.
    /// </summary>
    public abstract class BaseMachineUnit : Unit
    {
        public int MachineId { get; private set; }

        protected BaseMachineUnit()
        {
            MachineId = Module<MachineMgr>.Self.IdGenerator.Fetch();
        }

        protected override void OnSerialize(BinaryWriter w)
        {
            base.OnSerialize(w);
            w.Write(MachineId);
        }

        protected override void OnDeserialize(BinaryReader r)
        {
            base.OnDeserialize(r);
            MachineId = r.ReadInt32();
        }
    }
}

using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyrivan.ArchiveNs;
using Cyrivan.CompoundSystem;
using Cyrivan.HomeNs;
using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// The automata machines by machine id: their kinds (Automata table), the recipes queued in
    /// them and their fuel. Each frame every machine works for the game minutes that passed;
    /// machines are kept in the save.
    /// </summary>
    [ModuleRequire(typeof(TimeManager), typeof(HomePluginMgr))]
    public partial class AutomataMgr : ArchivableUpdatableModule<AutomataMgr>
    {
        List<AutoMachineData> machineTypes = new List<AutoMachineData>();
        Dictionary<int, AutomataMachineData> machines = new Dictionary<int, AutomataMachineData>();
        double lastMinutes;

        /// <summary>
        /// The workbench's level, as the synthesis screen last set it.
        /// </summary>
        public int SynthesisLevel { get; set; }

        protected override void OnLoad()
        {
            base.OnLoad();
            machineTypes = DbReader.Read<AutoMachineData>(LocalDb.cur.ReadFullTable("Automata"));
        }

        protected override void OnInit()
        {
            base.OnInit();
            machines.Clear();
            SynthesisLevel = 0;
            lastMinutes = Minutes;
        }

        static double Minutes
        {
            get { return Module<TimeManager>.Self.TotalSecond / 60.0; }
        }

        protected override void Update()
        {
            double now = Minutes;
            float add = (float)(now - lastMinutes);
            lastMinutes = now;
            if (add <= 0)
                return;
            foreach (AutomataMachineData machine in machines.Values.ToArray())
            {
                if (machine.items.Count > 0)
                    machine.Update(add, machine.machineId);
            }
        }

        public AutoMachineData GetMachineDataByType(EnumRepairEquipType plugType, int level)
        {
            return machineTypes.Find(m => m.plugType == plugType && m.level == level);
        }

        public AutoMachineData GetMachineDataById(int id)
        {
            return machineTypes.Find(m => m.id == id);
        }

        /// <summary>
        /// The machine of machineId, made of the kind plugType/level the first time; null when
        /// there is no such kind.
        /// </summary>
        public AutomataMachineData GetMachine(int machineId, int plugType, int level)
        {
            AutomataMachineData machine;
            if (machines.TryGetValue(machineId, out machine))
                return machine;
            AutoMachineData data = GetMachineDataByType((EnumRepairEquipType)plugType, level);
            if (data == null)
            {
                Debug.LogError("No automata of plug type " + plugType + " level " + level);
                return null;
            }
            machine = new AutomataMachineData(data);
            machine.machineId = machineId;
            machine.spliteTab = plugType == 0;
            machines[machineId] = machine;
            return machine;
        }

        public void RemoveMachine(int machineId)
        {
            machines.Remove(machineId);
        }

        /// <summary>
        /// Null for a machine id never made.
        /// </summary>
        public AutomataMachineData GetMachine(int machineId)
        {
            AutomataMachineData machine;
            machines.TryGetValue(machineId, out machine);
            return machine;
        }

        /// <summary>
        /// Opens the machine's menu: the "AutomataMachine" message (machine id, plug type, level,
        /// split tabs) goes out to listeners and waits for the menu to pull it.
        /// </summary>
        public void UseMachine(int machineId, int plugType)
        {
            AutomataMachineData machine = GetMachine(machineId);
            int level = machine != null ? machine.level : SynthesisLevel;
            object[] args = new object[] { machineId, plugType, level, plugType == 0 };
            MessageManager.Instance.Dispatch("AutomataMachine", args, DispatchType.IMME);
            MessageManager.Instance.Dispatch("AutomataMachine", args, DispatchType.MANUAL, 2f);
            OpenMenu();
        }

        /// <summary>
        /// Enters the automata screen (AutomataMgr.UI.cs).
        /// </summary>
        partial void OpenMenu();

        /// <summary>
        /// Something is done and waiting to be taken.
        /// </summary>
        public bool IsFinsh(AutomataMachineData machine)
        {
            return machine != null && machine.items.Exists(i => i.GetResult() > 0);
        }

        /// <summary>
        /// Takes what is done out of the machine (finished recipes leave the queue).
        /// </summary>
        public List<IdCount> FetchItems(int machineId)
        {
            AutomataMachineData machine = GetMachine(machineId);
            if (machine == null)
                return null;
            List<IdCount> items = machine.FetchItems();
            machine.ClearFinished();
            if (items.Count > 0)
                MessageManager.Instance.Dispatch("TakeItemInMachine" + machineId, new object[] { machineId }, DispatchType.IMME);
            return items;
        }

        public AutomataItem GetAutomataItem(int machineId, int itemId)
        {
            AutomataMachineData machine = GetMachine(machineId);
            return machine == null ? null : machine.items.Find(i => i.itemId == itemId);
        }

        /// <summary>
        /// The recipe is queued and not done yet.
        /// </summary>
        public bool IsWorking(int machineId, int itemId)
        {
            AutomataItem item = GetAutomataItem(machineId, itemId);
            return item != null && item.progress < 1f;
        }

        /// <summary>
        /// The queue is full, so no other recipe can be added.
        /// </summary>
        public bool CheckListMax(int machineId, int itemId)
        {
            AutomataMachineData machine = GetMachine(machineId);
            return machine == null || (machine.items.Count >= machine.listMax && GetAutomataItem(machineId, itemId) == null);
        }

        /// <summary>
        /// Fuel beyond what the machine holds is lost.
        /// </summary>
        public void AddFuelToMachine(int machineId, int fuel)
        {
            AutomataMachineData machine = GetMachine(machineId);
            if (machine == null)
                return;
            machine.lastFuel_F = Mathf.Min(machine.lastFuel_F + fuel, machine.MaxFuel);
            machine.lastFuel = (int)machine.lastFuel_F;
        }

        /// <summary>
        /// Queues count of itemId, each taking spawnTime game minutes; false when the queue is
        /// full or the recipe is already there.
        /// </summary>
        public bool AddItemToMachine(int machineId, int itemId, int count, float spawnTime)
        {
            AutomataMachineData machine = GetMachine(machineId);
            if (machine == null || machine.items.Count >= machine.listMax || GetAutomataItem(machineId, itemId) != null)
                return false;
            machine.items.Add(new AutomataItem() { itemId = itemId, count = count, costTime = spawnTime, progress = 0f });
            return true;
        }

        /// <summary>
        /// Stops every recipe where it is: its done units stay to be taken, the rest is dropped.
        /// </summary>
        public void CancelAutoma(int machineId)
        {
            AutomataMachineData machine = GetMachine(machineId);
            if (machine == null)
                return;
            foreach (AutomataItem item in machine.items)
            {
                item.count = item.GetResult();
                item.progress = 1f;
            }
        }

        /// <summary>
        /// Done units of itemId; take removes them from the machine.
        /// </summary>
        public int GetResultItemCount(int machineId, int itemId, bool take)
        {
            AutomataItem item = GetAutomataItem(machineId, itemId);
            if (item == null)
                return 0;
            int count = item.GetResult();
            if (take && count > 0)
                item.TakeItem();
            return count;
        }

        /// <summary>
        /// Workbench level, then each machine: id, kind, fuel and its queue.
        /// </summary>
        protected override void Serialize(BinaryWriter w)
        {
            w.Write(SynthesisLevel);
            w.Write(machines.Count);
            foreach (AutomataMachineData machine in machines.Values)
            {
                w.Write(machine.machineId);
                w.Write((int)machine.plugType);
                w.Write(machine.level);
                w.Write(machine.lastFuel_F);
                w.Write(machine.items.Count);
                foreach (AutomataItem item in machine.items)
                {
                    w.Write(item.itemId);
                    w.Write(item.count);
                    w.Write(item.costTime);
                    w.Write(item.progress);
                }
            }
        }

        /// <summary>
        /// Machines the farm already made again keep their objects (and their power links); those
        /// not in the save are dropped.
        /// </summary>
        protected override void Deserialize(BinaryReader r)
        {
            SynthesisLevel = r.ReadInt32();
            int count = r.ReadInt32();
            HashSet<int> loaded = new HashSet<int>();
            for (int i = 0; i < count; i++)
            {
                int machineId = r.ReadInt32();
                int plugType = r.ReadInt32();
                int level = r.ReadInt32();
                float fuel = r.ReadSingle();
                int itemCount = r.ReadInt32();
                List<AutomataItem> items = new List<AutomataItem>();
                for (int j = 0; j < itemCount; j++)
                {
                    items.Add(new AutomataItem() { itemId = r.ReadInt32(), count = r.ReadInt32(), costTime = r.ReadSingle(), progress = r.ReadSingle() });
                }
                AutomataMachineData machine = GetMachine(machineId, plugType, level);
                if (machine == null)
                    continue;
                loaded.Add(machineId);
                machine.lastFuel_F = fuel;
                machine.lastFuel = (int)fuel;
                machine.items = items;
            }
            foreach (int machineId in machines.Keys.ToArray())
            {
                if (!loaded.Contains(machineId))
                    machines.Remove(machineId);
            }
            lastMinutes = Minutes;
        }
    }
}

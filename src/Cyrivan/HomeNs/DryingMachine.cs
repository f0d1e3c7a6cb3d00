/*
 * A placed drying machine that keeps two tallies: minutes of drying left per item id, and finished
 * item counts per id. AddMat adds 10 minutes per item. OnUpdate measures elapsed game minutes and
 * passes them to UpdateMats, which moves items into the finished tally each time a 10-minute step
 * is crossed and raises OnNeedFresh. ClearDriedMats hands the finished items to the player's bag.
 * The working flag and both tallies are saved and loaded in the same fixed order.
 */
using Cyrivan.FarmNs;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using Cyrivan.InputSolutionNs;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Linq;

namespace Cyrivan.HomeNs
{
    public class DryingMachine : BaseMachine
    {
        public DryingMachine() : base() { }

        #region Public Management
        public FarmNormalItemType farmNormalItemType { get { return FarmNormalItemType.DryingMachine; } }

        /// <summary>
        /// Row loaded in OnInit; it stays null until OnInit has run, so OnUpdate and OnSerialize
        /// rely on that order.
        /// </summary>
        public CookMachineData Machine { get; private set; }
        #endregion

        #region Private Management
        /// <summary>
        /// Both clocks hold game minutes since a default GameDateTime; a lastTime of 0 means no
        /// baseline has been taken yet.
        /// </summary>
        private double runningTime;
        private double lastTime;

        /// <summary>
        /// Item id to total minutes still to dry for all queued items of that id, 10 per item.
        /// </summary>
        private Dictionary<int, float> dryingMats = new Dictionary<int, float>();
        /// <summary>
        /// Item id to the number of finished items waiting to be collected.
        /// </summary>
        private Dictionary<int, int> dryedMats = new Dictionary<int, int>();

        /// <summary>
        /// Snapshot of the drying ids, so UpdateMats can remove entries from dryingMats while
        /// looping.
        /// </summary>
        private int[] keys = new int[8];
        #endregion

        #region Unit Interface
        /// <summary>
        /// Layout: base data, working flag, drying count with (int id, float minutes) pairs, then
        /// dried count with (int id, int count) pairs. OnDeserialize must read back in exactly this
        /// order.
        /// </summary>
        protected override void OnSerialize(BinaryWriter w)
        {
            base.OnSerialize(w);
            w.Write(Machine.working);
            w.Write(dryingMats.Count);
            foreach (var d in dryingMats)
            {
                w.Write(d.Key);
                w.Write(d.Value);
            }
            w.Write(dryedMats.Count);
            foreach (var d in dryedMats)
            {
                w.Write(d.Key);
                w.Write(d.Value);
            }
        }

        protected override void OnDeserialize(BinaryReader r)
        {
            base.OnDeserialize(r);
            // Reloads the machine stats from the database; the items drying and those done are
            // read back after the flag, where a save made before they were kept ends.
            OnInit();
            Machine.working = r.ReadBoolean();
            if (r.BaseStream.Position == r.BaseStream.Length)
                return;
            // The loops count down from the stored count, so a zero count reads nothing.
            for (int i = r.ReadInt32(); i > 0; i--)
                dryingMats[r.ReadInt32()] = r.ReadSingle();
            for (int i = r.ReadInt32(); i > 0; i--)
                dryedMats[r.ReadInt32()] = r.ReadInt32();
        }

        /// <summary>
        /// Runs base setup first, then loads the row for SystemId and tags it with this unit's
        /// MachineId.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            Machine = DryingMachineData.GetMachineData(SystemId);
            Machine.machineId = MachineId;
        }

        protected override void OnTerminate()
        {
            base.OnTerminate();
            Debug.Log("Recycle Cook Mat");
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            // An idle machine takes no time reading, so no minutes pass for it.
            if (!Machine.working)
                return;

            // The first working update only records the baseline, so time before the machine
            // started is not charged.
            if (lastTime == 0)
            {
                lastTime = runningTime = (Module<TimeManager>.Self.DateTime - new Fenbemex.GameDateTime()).TotalMinutes;
                return;
            }

            runningTime = (Module<TimeManager>.Self.DateTime - new Fenbemex.GameDateTime()).TotalMinutes;

            // Only Fuel rows advance drying. lastTime still moves for other power kinds, so the
            // time they skip is never made up later.
            if (Machine.Power == FarmMachineData.PowerType.Fuel)
                UpdateMats((float)(runningTime - lastTime));
            lastTime = runningTime;
        }

        /// <summary>
        /// Example: adding id 5 twice gives 20 minutes, which is two items that finish 10 minutes
        /// apart.
        /// </summary>
        public override void AddMat(int id)
        {
            Debug.Log("Dry Machine Add Mat " + id + "\t 暂时写死10秒");
            
            // Resetting the clock when nothing is drying keeps the idle gap since the last batch
            // from counting against the new item.
            if (dryingMats.Count == 0)
                lastTime = 0;
            if (dryingMats.ContainsKey(id))
                dryingMats[id] += 10;
            else
                dryingMats[id] = 10;
         
            if (CheckHasNeedDryingMats()) Machine.working = true;
        }

        private void UpdateMats(float deltaTime)
        {
            bool stop = false;

            // Rebuilds the key snapshot whenever the drying entries change.
            if (!keys.SequenceEqual(dryingMats.Keys))
                keys = dryingMats.Keys.ToArray();

            foreach (var k in keys)
            {
                // Items still drying: one per started 10 minutes left.
                int lastReadly = Mathf.CeilToInt(dryingMats[k] / 10);

                Debug.Log(dryingMats[k] + "/" + deltaTime);
                // Clamped at 0, so a long gap, such as 5 minutes left minus 40 elapsed, leaves 0
                // instead of a negative.
                dryingMats[k] = Mathf.Clamp(dryingMats[k] - deltaTime, 0, float.MaxValue);

                // Each multiple of 10 crossed, e.g. 25 to 5 crosses 20 and 10, marks one item
                // finished.
                var readly = lastReadly - Mathf.CeilToInt(dryingMats[k] / 10);
                if (readly > 0)
                {
                    Debug.LogError("晾干完成 " + k);
                    if (dryedMats.ContainsKey(k))
                        dryedMats[k] += readly;
                    else
                        dryedMats.Add(k, readly);

                    // Removing here is allowed because the loop walks the keys snapshot, not the
                    // dictionary.
                    if (dryingMats[k] <= 0)
                        dryingMats.Remove(k);

                    if (OnNeedFresh != null)
                        OnNeedFresh();

                    stop = true;
                }
            }

            // Working is switched off only after a pass that finished something and left no item
            // drying.
            if (stop && !CheckHasNeedDryingMats())
                Machine.working = false;
        }
        #endregion

        #region Machine Management
        public bool CheckHasNeedDryingMats()
        {
            return dryingMats.Count > 0;
        }

        public bool CheckHasDryedMats()
        {
            return dryedMats.Count > 0;
        }

        /// <summary>
        /// Moves every finished entry into the bag with its full count, then empties the tally.
        /// </summary>
        public void ClearDriedMats()
        {
            foreach (var d in dryedMats)
                Module<Player>.Self.bag.AddItem(d.Key, d.Value, true, AddItemMode.Default);
            dryedMats.Clear();
        }
        #endregion
    }
}

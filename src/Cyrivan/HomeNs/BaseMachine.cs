using System;
using System.IO;
using Cyrivan.FarmNs;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.HomeNs
{
    /// <summary>
    /// A farm machine with a Farm_Machine row: it is switched on and off, burns fuel thrown
    /// into it while it works (one fuel item gives five times its energy in game minutes, up to
    /// the row's TimeMax) and takes materials.
    /// </summary>
    public class BaseMachine : BaseMachineUnit
    {
        /// <summary>
        /// Raised when what the machine shows changed (started, stopped, a material done).
        /// </summary>
        public Action OnNeedFresh;

        /// <summary>
        /// Its row, with the working flag and fuel time; a kind that reads its own row (the
        /// heater's BuffMachineData) puts that one here before OnInit, so both share them.
        /// </summary>
        protected BaseMachineData data;
        private double lastMinutes;

        public bool Working
        {
            get { return data != null && data.working; }
        }

        public void StartMachine()
        {
            if (data.Power == FarmMachineData.PowerType.Fuel && data.surplusTime <= 0)
                return;
            data.working = true;
            lastMinutes = 0;
            Fresh();
        }

        public void StopMachine()
        {
            data.working = false;
            Fresh();
        }

        public void AddFuel(int id, int timePer)
        {
            data.surplusTime = Mathf.Clamp(data.surplusTime + timePer * 5, 0, data.TimeMax);
            Module<Player>.Self.bag.RemoveItem(id, 1, true, true);
            Fresh();
        }

        public virtual void AddMat(int id)
        {
        }

        private void Fresh()
        {
            if (this is IPowerConsumer)
                Module<FarmModule>.Self.UpdatePowerGrids();
            if (OnNeedFresh != null)
                OnNeedFresh();
        }

        /// <summary>
        /// Reads the row once, so a loaded machine keeps what its save put in it.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();
            if (data == null)
                data = FarmMachineData.GetMachineData<BaseMachineData>(SystemId);
        }

        /// <summary>
        /// A fuel machine burns its fuel time by the game minutes it works and stops when it runs
        /// out.
        /// </summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();
            if (!Working || data.Power != FarmMachineData.PowerType.Fuel)
            {
                lastMinutes = 0;
                return;
            }
            double minutes = (Module<TimeManager>.Self.DateTime - new Fenbemex.GameDateTime()).TotalMinutes;
            if (lastMinutes != 0)
            {
                data.surplusTime = Mathf.Max(0f, data.surplusTime - (float)(minutes - lastMinutes));
                if (data.surplusTime <= 0)
                    StopMachine();
            }
            lastMinutes = minutes;
        }

        protected override void OnSerialize(BinaryWriter w)
        {
            base.OnSerialize(w);
            w.Write(data.surplusTime);
            w.Write(data.working);
        }

        protected override void OnDeserialize(BinaryReader r)
        {
            base.OnDeserialize(r);
            OnInit();
            data.surplusTime = r.ReadSingle();
            data.working = r.ReadBoolean();
        }
    }
}

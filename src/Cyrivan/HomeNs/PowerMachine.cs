/*
 * A fuel or wind generator on the farm power grid. It loads its row once, registers with
 * HomePluginMgr for plugin 1, and reports a load of 2 or 3 while working. While working, each
 * OnUpdate burns fuel minutes by the elapsed game minutes, capped by the grid's remaining time. It
 * stops when fuel runs out, when the grid's load exceeds its total, or on a grid overload call.
 * StartMachine and StopMachine subscribe and unsubscribe FreshHandler on grid changes and ask the
 * grid to recompute. Saving first runs OnUpdate, so the stored fuel includes the time up to the
 * save.
 */
using Cyrivan.FarmNs;
using Cyrivan.HomeViewerNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using Cyrivan.MessageSystem;
using Cyrivan.AudioNs;
using Cyrivan.EffectNs;

using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Cyrivan.HomeNs
{
    public class PowerMachine : BaseMachineUnit, IProvider, IHomePluginEffectTarget, IPowerProvider
    {
        /// <summary>
        /// Hook that PowerMachineCtr subscribes its prompt refresh to.
        /// </summary>
        public Action OnNeedFresh;

        #region Public Method
        /// <summary>
        /// 电力机器相关数据
        /// </summary>
        public PowerMachineData Machine { get; private set; }


        /// <summary>
        /// 当前电力网络负载
        /// </summary>
        public int CurNetLoads { get; private set; }

        /// <summary>
        /// 当前电力网络总负载
        /// </summary>
        public int CurNetTotalLoads { get; private set; }

        /// <summary>
        /// 当前剩余的可供给时间
        /// </summary>
        public float SurplusTime
        {
            // Wind reports float.MaxValue as unlimited; other kinds report the stored minutes.
            get
            {
                if (Machine.Power == FarmMachineData.PowerType.Wind)
                    return float.MaxValue;
                return Machine.surplusTime;
            }
        }
        #endregion


        #region Private Members
        /// <summary>
        /// Grid handle from FarmModule for the grid this provider belongs to, or null when it is on
        /// none. It is refreshed by FreshHandler.
        /// </summary>
        private object providerHandler;

        private double runningTime;
        private double lastTime;
        /// <summary>
        /// Set through plugin 1's state; while true, it adds 1 to the load this machine reports.
        /// </summary>
        private bool isPluginActive;
        /// <summary>
        /// Set when an update consumed exactly the grid's remaining time; the next update then
        /// stops the machine without burning more.
        /// </summary>
        private bool needStop;
        #endregion

        #region IProvider
        List<int> IHomePluginEffectTarget.GetTargetEffectPluginIds()
        {
            return new List<int>() { 1 };
        }

        void IHomePluginEffectTarget.PluginIdStateChange(int id, bool active)
        {
            isPluginActive = active;
        }
        #endregion

        #region Unit Interface
        /// <summary>
        /// Written after base data: fuel minutes, working flag, then needStop. OnDeserialize reads
        /// them in the same order.
        /// </summary>
        protected override void OnSerialize(BinaryWriter w)
        {
            OnUpdate();

            base.OnSerialize(w);
            w.Write(Machine.surplusTime);
            w.Write(Machine.working);
            w.Write(needStop);
        }

        protected override void OnDeserialize(BinaryReader r)
        {
            base.OnDeserialize(r);

            // OnInit runs before the fields are read so Machine exists; it also registers the
            // plugin target and refreshes the grid handle.
            OnInit();
            Machine.surplusTime = r.ReadSingle();
            Machine.working = r.ReadBoolean();
            needStop = r.ReadBoolean();
        }

        /// <summary>
        /// The row is loaded only on the first call; registration and the handle refresh happen on
        /// every call.
        /// </summary>
        protected override void OnInit()
        {
            if (Machine == null)
            {
                Machine = PowerMachineData.GetMachineData(SystemId);
                Machine.machineId = MachineId;
            }

            Module<HomePluginMgr>.Self.RegistTarget(this);
            FreshHandler();
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            if (Machine.working)
            {
                //最后一次供给
                if (needStop)
                {
                    StopMachine(false);
                    needStop = false;
                    return;
                }

                // True for Fuel, or for HybridPower with fuel left; Wind and PowerNet burn
                // nothing.
                if (CheckCostFuel())
                {
                    // The first burning update only records the baseline.
                    if (lastTime == 0)
                    {
                        lastTime = runningTime = (Module<TimeManager>.Self.DateTime - new Fenbemex.GameDateTime()).TotalMinutes;
                        return;
                    }

                    runningTime = (Module<TimeManager>.Self.DateTime - new Fenbemex.GameDateTime()).TotalMinutes;

                    float deltaTime = (float)(runningTime - lastTime);
                    float surplusTime = Module<FarmModule>.Self.GetPowerGridSurplusTime(providerHandler);
                    // Example: 30 minutes passed and the grid has 12 left, so 12 are burned. 40
                    // minutes of fuel becomes 28, and needStop is set below because 12 equals the
                    // cap.
                    deltaTime = Mathf.Min(deltaTime, surplusTime);
                    if (Machine.surplusTime >= 0)
                    {
                        Machine.surplusTime -= deltaTime;
                    }

                    // Clamps to 0 and stops through StopMachine(false), which also asks the grid
                    // to recompute.
                    if (Machine.surplusTime <= 0)
                    {
                        Machine.surplusTime = 0;
                        StopMachine(false);
                        Debug.Log("Stop Working :" + Machine.machineId);
                    }

                    if (surplusTime == deltaTime && surplusTime > 0)
                        needStop = true;

                    lastTime = runningTime;
                }

                // Runs for every working update, Wind included, and stops the machine when the
                // grid draws more than it supplies.
                if (CurNetLoads > CurNetTotalLoads)
                {
                    StopMachine(false);
                }
            }
            else
            {
                // Clearing the clock while stopped means the next start takes a fresh baseline, so
                // idle time is never burned.
                lastTime = 0;

                if (Machine.Power == FarmMachineData.PowerType.PowerNet
                    || Machine.Power == FarmMachineData.PowerType.HybridPower)
                    Debug.LogError("can't use [" + Machine.Power + "] for PowerMachine's power !");
            }
        }
        #endregion

        #region IPowerProvider
        int IPowerProvider.GetLoadCount()
        {
            // A stopped machine reports no load; a working one reports 2, or 3 while the plugin is
            // active.
            return Machine.working ? (2 + (isPluginActive ? 1 : 0)) : 0;
        }

        void IPowerProvider.PowerLoadOver(bool overLoad)
        {
            if (overLoad)
            {
                // Passes auto, so StopMachine does not ask the grid to recompute again from inside
                // this grid call.
                StopMachine(true);
            }
            FreshHandler();
        }

        float IPowerProvider.GetSurplusTime()
        {
            // A stopped machine offers no time to the grid.
            return Machine.working ? Machine.surplusTime : 0;
        }
        #endregion

        #region Manager
        /// <summary>
        /// Caches the current and total grid load for the view, or zeros when the machine is on no
        /// grid.
        /// </summary>
        private void FreshHandler()
        {
            providerHandler = Module<FarmModule>.Self.GetPowerGridHandleByProvider(this);
            if (providerHandler != null)
            {
                CurNetLoads = Module<FarmModule>.Self.GetPowerGridLoadCount(providerHandler);
                CurNetTotalLoads = Module<FarmModule>.Self.GetPowerGridTotalLoadCount(providerHandler);
            }
            else
            {
                CurNetLoads = 0;
                CurNetTotalLoads = 0;
            }
        }

        public void StartMachine()
        {
            Module<FarmModule>.Self.PowerGridChangedEvent += FreshHandler;

            // A Fuel machine with no minutes left shows banner 201377 and stays off. Every other
            // case is marked working before the grid recomputes and the cached loads refresh.
            if (Machine.Power == FarmMachineData.PowerType.Fuel && Machine.surplusTime <= 0)
            {
                string str = TextMgr.GetStr(201377);
                MessageManager.Instance.Dispatch("BannerTips", new object[] { 0, str, 2f, false }, DispatchType.IMME, 2f);
                return;
            }

            Machine.working = true;
            Module<FarmModule>.Self.UpdatePowerGrids();
            FreshHandler();
        }

        public void StopMachine(bool auto = false)
        {
            // Unsubscribes first, then clears working. With auto false, the grid recomputes
            // without this machine.
            Module<FarmModule>.Self.PowerGridChangedEvent -= FreshHandler;
            Machine.working = false;
            if (!auto)
                Module<FarmModule>.Self.UpdatePowerGrids();
        }

        public bool CheckCostFuel()
        {
            if (Machine.Power == FarmMachineData.PowerType.HybridPower)
                return Machine.surplusTime > 0 ? true : false;
            else if (Machine.Power == FarmMachineData.PowerType.Fuel)
                return true;

            return false;
        }

		protected override void OnTerminate ()
		{
			base.OnTerminate ();

            // Stops with a grid recompute before leaving the plugin registry.
            StopMachine(false);
            Module<HomePluginMgr>.Self.UnregistTarget(this);
        }
        #endregion

        #region
        /// <summary>
        /// Adds five times timePer, clamped to 0..TimeMax: 50 minutes with timePer 20 and cap 120
        /// gives 150, clamped to 120. It then takes one item from the bag.
        /// </summary>
        public  void AddFuel(int id, int timePer)
        {
            //暂定5次抛
            Machine.surplusTime = Mathf.Clamp(Machine.surplusTime + timePer * 5, 0, Machine.TimeMax);
            Debug.Log("添加材料:" + Machine.surplusTime + "/" + Machine.TimeMax);
            Module<Player>.Self.bag.RemoveItem(id, 1, true, true);
        }
        #endregion
    }
}

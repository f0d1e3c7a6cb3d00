/*
 * Runtime state of one automation machine: settings copied from AutoMachineData, a queue of
 * AutomataItem orders, fuel, and an optional power-grid consumer. Update spends elapsed time on
 * the queue, first from the power grid's surplus and otherwise from fuel, advancing items in list
 * order. FetchItems takes out finished units, and ClearFinished drops spent entries. The object
 * registers with HomePluginMgr, and plugin 2 toggles a 10% speed bonus that GetSpeedBuffer passes
 * to AutomataItem.AddTime.
 */
using System.Collections.Generic;
using UnityEngine;
using Cyrivan.HomeNs;
using ItemAsset;
using Cyrivan.BuildingNs;
using Cyrivan.EffectNs;
using Cyrivan;
using Cyrivan.ModuleNs;
using Cyrivan.WeatherNs;
using System;

public class AutomataMachineData : AutoMachineData , IHomePluginEffectTarget {
    /// <summary>
    /// 功能序列
    /// </summary>
    [SerializeField]
    public int machineId;

    [SerializeField]
    public bool spliteTab = false;

    /// <summary>
    /// 当前剩余燃料
    /// </summary>
    [SerializeField]
    public int lastFuel = 0;

    [SerializeField]
    public List<AutomataItem> items;

    private IPowerConsumer powerConsumer;

    public int buffMahine = -1;

    public enum PowerType
    {
        Wind, Fuel, PowerNet, HybridPower
    }

    public AutomataMachineData()
    {
        Module<Cyrivan.HomePluginMgr>.Self.RegistTarget(this);
    }

    /// <summary>
    /// Starts with an empty queue and the speed bonus off until the plugin manager reports plugin 2
    /// active.
    /// </summary>
    public AutomataMachineData(AutoMachineData data) {
        plugType = data.plugType;
        level = data.level;
        nameId = data.nameId;
        fuelId = data.fuelId;
        maxFuel = data.maxFuel;
        minutesPerFuel = data.minutesPerFuel;
        skillTimeScale = data.skillTimeScale;
        itemMaxCount = data.itemMaxCount;
        listMax = data.listMax;
        workingFX = data.workingFX;
        startWorkAudio = data.startWorkAudio;
        workingAudio = data.workingAudio;
        endWorkAudio = data.endWorkAudio;
        finishFX = data.finishFX;
        buff_Temp_Coef = data.buff_Temp_Coef;
        season_Coef = data.season_Coef;
        weather_Coef = data.weather_Coef;
        tabIcon = data.tabIcon;
        items = new List<AutomataItem>();
        speedEffectMultiEnable = false;
        Module<Cyrivan.HomePluginMgr>.Self.RegistTarget(this);
    }

    private const int pluginId = 2;
    object handleConsumer;

    /// <summary>
    /// 剩余燃料是否足够
    /// </summary>
    public bool FuelEnough {
        // True while fractional fuel remains, or when the machine needs no fuel because maxFuel or
        // fuelId is 0.
        get {
            return lastFuel_F > 0 || machineData.maxFuel == 0 || machineData.fuelId == 0;
        }
    }
    public bool PowerMachineWorking {
        get {
            return powerConsumer != null && GetSurplusTime() > 0;
        }
    }

    /// <summary>
    /// 机器是否正在工作
    /// </summary>
    public bool IsWorking {
        get {
            return (FuelEnough || PowerMachineWorking) && items != null && items.Count > 0 ;
        }
    }

    /// <summary>
    /// An empty item list counts as finished.
    /// </summary>
    public bool CheckWorkFinished()
    {
        foreach (AutomataItem item in items)
        {
            if (item.progress < 1)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// maxFuel encodes the power source: above 0 is fuel, 0 is wind, -1 is the power grid, and
    /// below -1 is hybrid.
    /// </summary>
    public AutomataMachineData.PowerType Power {
        get {
            AutomataMachineData.PowerType result = AutomataMachineData.PowerType.Wind;
            if (maxFuel > 0) {
                result = AutomataMachineData.PowerType.Fuel;
            }
            else if (maxFuel == 0) {
                result = AutomataMachineData.PowerType.Wind;
            }
            else if (maxFuel == -1) {
                result = AutomataMachineData.PowerType.PowerNet;
            }
            else if (maxFuel < -1) {
                result = AutomataMachineData.PowerType.HybridPower;
            }
            return result;
        }
    }

    public bool IsPowerLoad
    {
        get { return Power == PowerType.PowerNet || Power == PowerType.HybridPower; }
    }

    /// <summary>
    /// Returns 0 when either coefficient array is shorter than its enum's member count. Otherwise
    /// the enum values index the arrays, e.g. 1.2 × 0.5 = 0.6.
    /// </summary>
    public float GetWeatherBuff(WeatherState weather,Season season)
    {
        if (weather_Coef == null || season_Coef == null || weather_Coef.Length < Enum.GetNames(typeof(WeatherState)).Length ||
            season_Coef.Length < Enum.GetNames(typeof(Season)).Length)
        {
            return 0f;
        }
        return weather_Coef[(int)weather] * season_Coef[(int)season];
    }

    private bool speedEffectMultiEnable;
    private const float speedEffectMulti = 0.1f;

    /// <summary>
    /// 1.1 while the plugin is active, 1 otherwise.
    /// </summary>
    public float GetSpeedBuffer() 
    {
        return 1f + (speedEffectMultiEnable ? speedEffectMulti : 0f);
    }



    public AutomataMachineData machineData {
        get {
            return this;
        }
    }

    ~AutomataMachineData()
    {
        if (Cyrivan.ModuleNs.Module<Cyrivan.HomePluginMgr>.Self != null)
        {
            Cyrivan.ModuleNs.Module<Cyrivan.HomePluginMgr>.Self.UnregistTarget(this);
        }
    }

    /// <summary>
    /// Walks backward so RemoveAt does not shift entries that are still to be checked.
    /// </summary>
    public void ClearFinished() {
        for (int i = items.Count-1; i >= 0; i--) {
            if (items[i].progress >= 1 || items [i].count == 0) {
                items.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// 取走已经完成的
    /// </summary>
    public List<IdCount> FetchItems() {
        List<IdCount> temp = new List<IdCount>(5);
        foreach (AutomataItem item in items) {
            if (item.GetResult() >= 1) {
               
                int result = item.GetResult();
                item.TakeItem();
                if (item.progress < 0) {
                    Debug.LogError("错误");
                }
                temp.Add(new IdCount(item.itemId, result));
            }
        }
        return temp;
    }

    public float[] speedBuffer;

    public float lastFuel_F = 0;

    /// <summary>
    /// Fraction of the first item's units completed, moving in steps of 1/count.
    /// </summary>
    public float GetProgress() {
        if (items.Count == 0) {
            return 0f;
        }
        return Mathf.Clamp01((float)items[0].GetResult()/items[0].count);
    }
    /// <summary>
    /// 获取对应物品的物品地进度如果道具未制作完成 看不到成形的进度
    /// </summary>
    /// <param name="itemId"></param>
    public float GetProgress(int itemId)
    {
        float progress = 0f;
        foreach (AutomataItem item in items)
        {
            if (itemId == item.itemId)
            {
                progress = item.progress;
            }
        }
        return Mathf.Clamp01(progress);
    }

    /// <summary>
    /// Returns the count of the first matching entry.
    /// </summary>
    public int GetItemCount(int itemId)
    {
        foreach (AutomataItem item in items)
        {
            if (itemId == item.itemId)
            {
                return item.count;
            }
        }
        return 0;
    }

    /// <summary>
    /// When add reaches the grid's remaining time, only that much is spent on the grid, and add
    /// drops by it. The rest can then burn fuel below once the grid reports no surplus. Each item
    /// passes its leftover time on to the next.
    /// </summary>
    public void Update(float add,int machineId) {
        if (PowerMachineWorking) {
            float addLeft = add;
            float lasttimeLeft = GetSurplusTime();
            bool toNext = add >= lasttimeLeft;
            if (toNext) {
                addLeft = Mathf.Min(add, lasttimeLeft);
            }
            foreach (AutomataItem item in items)
            {
                if (item.progress <= 1)
                {
                    float r = 0f;
                    addLeft = item.AddTime(addLeft, machineId, out r, GetSpeedBuffer());
                }
            }
            if (toNext)
            {
                add -= lasttimeLeft;
            }
        }
        if (!PowerMachineWorking)
        {
            // Seeds the float fuel from the integer field, e.g. when only lastFuel is set.
            if (lastFuel_F == 0)
            {
                lastFuel_F = lastFuel;
            }
            if (!FuelEnough)
            {
                return;
            }

            float costFuel = 0f;
            // Time is capped at the fuel's worth, lastFuel_F * minutesPerFuel: with 10 minutes per
            // fuel, 2 fuel and add 30, only 20 is spent and fuel drops to 0. The loop stops at the
            // first unfinished item, so items complete in order.
            foreach (AutomataItem item in items)
            {
                if (item.progress <= 1)
                {
                    if (costFuel / machineData.minutesPerFuel > lastFuel_F)
                    {
                        break;
                    }
                    if (machineData.fuelId != 0 && machineData.maxFuel != 0)
                    {
                        float r = lastFuel_F * machineData.minutesPerFuel;
                        add = Mathf.Min(add, r);
                    }
                    float outCostTime = 0f;
                    add = item.AddTime(add, machineId, out outCostTime, GetSpeedBuffer());
                    costFuel += outCostTime;
                    if (item.progress < 1)
                    {
                        break;
                    }
                }
            }
            lastFuel_F = Mathf.Max(lastFuel_F - costFuel / machineData.minutesPerFuel, 0f);
            lastFuel = (int)lastFuel_F;
        }
    }

    /// <summary>
    /// Looks up the grid handle for the consumer; without a handle GetSurplusTime returns 0, so
    /// power never counts as working.
    /// </summary>
    public void SetPowerConsumer(IPowerConsumer power)
    {
        powerConsumer = power;
        FreshHandlerConsumer();
    }
    void FreshHandlerConsumer()
    {
        handleConsumer = Cyrivan.ModuleNs.Module<FarmModule>.Self.GetPowerGridHandleByConsumer(powerConsumer);
    }
    /// <summary>
    /// 剩余时间
    /// </summary>
    public int GetSurplusTime() {
        
        if (handleConsumer == null)
        {
            return 0;
        }
        float surplus = Module<FarmModule>.Self.GetPowerGridSurplusTime(handleConsumer);
        return (int)surplus;
    }

    //IHomePluginEffectTarget
    List<int> IHomePluginEffectTarget.GetTargetEffectPluginIds()
    {
        return new List<int> { pluginId };
    }

    /// <summary>
    /// Any state change of plugin 2 switches the speed bonus on or off.
    /// </summary>
    void IHomePluginEffectTarget.PluginIdStateChange(int id, bool active)
    {
        speedEffectMultiEnable = active;
    }
}

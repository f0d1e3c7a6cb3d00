/*
 * Extends the power machine row with runtime state: the owning unit's machine id, whether it runs,
 * an overload flag and the fuel minutes left. GetMachineData wraps the shared lookup and logs an
 * error when the id is missing.
 */
using UnityEngine;

namespace Cyrivan.FarmNs
{
    public class PowerMachineData : FarmMachineData
    {
        public int machineId;
        //是否作用
        public bool working;
        //是否超负荷
        public bool overload;

        /// <summary>
        /// 剩余时间(分)
        /// </summary>
        public float surplusTime;

        #region Static Method
        /// <summary>
        /// 根据ID 获取机器
        /// </summary>
        public static PowerMachineData GetMachineData(int id)
        {
            PowerMachineData data = GetMachineData<PowerMachineData>(id);
            if (data == null)
                Debug.LogError("Power Machine [" + id + "] not exist");
            return data;
        }
        #endregion
    }
}

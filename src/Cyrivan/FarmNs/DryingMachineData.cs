/*
 * Lookup for drying machine rows: GetMachineData fetches the row with the given id from the shared
 * machine table as CookMachineData, and logs an error and returns null when it is missing.
 */
namespace Cyrivan.FarmNs
{
    public class DryingMachineData : BaseMachineData
    {
        #region static Method
        /// <summary>
        /// 根据ID 获取机器
        /// </summary>
        public static CookMachineData GetMachineData(int id)
        {
            CookMachineData data = FarmMachineData.GetMachineData<CookMachineData>(id);
            if (data == null)
                UnityEngine.Debug.LogError("Cook Machine [" + id + "] not exist");
            return data;
        }
        #endregion
    }
}

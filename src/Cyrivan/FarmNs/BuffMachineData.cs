/*
 * Data row for a buff machine, built on BaseMachineData. Buff turns the raw type code into a buff
 * kind. GetMachineData finds a row by id; when no row matches, it logs an error and returns null.
 */
namespace Cyrivan.FarmNs
{
    public class BuffMachineData : BaseMachineData
    {
        /// <summary>
        /// Buff的类型
        /// </summary>
        public BuffType Buff
        {
            get
            {
                if (type == (int)MachineType.Buff)
                    return BuffType.Temperature_Plus;

                return BuffType.None;
            }
        }

        #region Static Method
        /// <summary>
        /// 根据ID 获取机器
        /// </summary>
        public static BuffMachineData GetMachineData(int id)
        {
            BuffMachineData data = GetMachineData<BuffMachineData>(id);
            if (data == null)
                UnityEngine.Debug.LogError("Buff Machine [" + id + "] not exist");
            return data;
        }
        #endregion
    }
}

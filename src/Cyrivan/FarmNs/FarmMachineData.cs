/*
 * Holds one row of the Farm_Machine table, which DbReader fills from the columns named in the
 * DbField attributes, and derives the machine kind and power source from raw codes. The sign of
 * timeMax encodes the power source and its magnitude is the fuel cap, so Power and TimeMax must be
 * read together. GetMachineData<T> is the shared lookup behind the typed GetMachineData wrappers
 * of the subclasses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.FarmNs
{
    public class FarmMachineData
    {
        public enum MachineType
        {
            None,
            Power,
            Buff
        }

        public enum PowerType
        {
            Wind,
            Fuel,
            PowerNet,
            HybridPower //复合电源
        }
        #region Database
        [DbReader.DbField("ID", ',')]
        public int id;

        [DbReader.DbField("Type", ',')]
        public int type;

        [DbReader.DbField("Effect_Working", ',')]
        public int workingFx;

        [DbReader.DbField("Audio", ',')]
        public int audio;

        [DbReader.DbField("Name", ',')]
        public int nameId;

        [DbReader.DbField("Time_Max", ',')]
        public int timeMax;

        [DbReader.DbField("Load_Number", ',')]
        public int loadNum;

        [DbReader.DbField("Buff_Coef", ',')]
        public float buffCoef; //加成系数
        #endregion

        #region Piblic Management
        public MachineType Type
        {
            get
            {
                // Only codes 1 and 2 are mapped; any other value, including 0 or a negative, reads
                // as None.
                switch (type)
                {
                    case 1:
                        return MachineType.Power;
                    case 2:
                        return MachineType.Buff;
                    default:
                        return MachineType.None;
                }
            }
        }

        public PowerType Power
        {
            get
            {
                PowerType power = PowerType.Wind;
                // Every int falls into exactly one branch: 30 is Fuel, 0 is Wind, -1 is PowerNet
                // and -120 is HybridPower.
                if (timeMax > 0)
                    power = PowerType.Fuel;
                else if (timeMax == 0)
                    power = PowerType.Wind;
                else if (timeMax == -1)
                    power = PowerType.PowerNet;
                else if (timeMax < -1)
                    power = PowerType.HybridPower;

                return power;
            }
        }

        public int TimeMax
        {
            get
            {
                // Drops the sign, so a raw -120 gives a cap of 120, the same as a Fuel row storing
                // 120.
                return Mathf.Abs(timeMax);
            }
        }
        #endregion

        #region Static Method
        /// <summary>
        /// 获取机器
        /// </summary>
        public static T GetMachineData<T>(int id) where T : FarmMachineData, new()
        {
            // Rereads the whole table on every call and returns the first row whose id matches, or
            // null when none does.
            List<T> datas = DbReader.Read<T>(LocalDb.cur.ReadFullTable("Farm_Machine"), 20);
            foreach (var d in datas)
                if (d.id == id)
                    return d;

            return null;
        }
        #endregion
    }
}

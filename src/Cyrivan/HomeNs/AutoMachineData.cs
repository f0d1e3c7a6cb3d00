using Cyrivan.CompoundSystem;
using UnityEngine;

namespace Cyrivan.HomeNs
{
    /// <summary>
    /// One row of the Automata table: a kind of automata machine by plug type (0 the workbench)
    /// and level. maxFuel also tells the power: above 0 fuel, 0 wind, -1 grid, below -1 hybrid
    /// (-300: hybrid holding 300 fuel). Coefficients are ',' lists indexed by season and weather.
    /// </summary>
    public class AutoMachineData
    {
        [Cyrivan.DbReader.DbField("id", ',')]
        [SerializeField]
        public int id;

        [Cyrivan.DbReader.DbField("plug_type", ',')]
        [SerializeField]
        int plugTypeId;

        [Cyrivan.DbReader.DbField("level", ',')]
        [SerializeField]
        public int level;

        [Cyrivan.DbReader.DbField("name", ',')]
        [SerializeField]
        public int nameId;

        [Cyrivan.DbReader.DbField("fuel_id", ',')]
        [SerializeField]
        public int fuelId;

        [Cyrivan.DbReader.DbField("max_fuel", ',')]
        [SerializeField]
        public int maxFuel;

        [Cyrivan.DbReader.DbField("minutes_per_fuel", ',')]
        [SerializeField]
        public int minutesPerFuel = 1;

        /// <summary>
        /// Scales a recipe's time on this machine.
        /// </summary>
        [Cyrivan.DbReader.DbField("time_scale", ',')]
        [SerializeField]
        public float skillTimeScale = 1f;

        [Cyrivan.DbReader.DbField("item_max_count", ',')]
        [SerializeField]
        public int itemMaxCount;

        /// <summary>
        /// How many recipes can be queued.
        /// </summary>
        [Cyrivan.DbReader.DbField("list_max", ',')]
        [SerializeField]
        public int listMax;

        [Cyrivan.DbReader.DbField("working_fx", ',')]
        [SerializeField]
        public int workingFX;

        [Cyrivan.DbReader.DbField("start_audio", ',')]
        [SerializeField]
        public int startWorkAudio;

        [Cyrivan.DbReader.DbField("working_audio", ',')]
        [SerializeField]
        public int workingAudio;

        [Cyrivan.DbReader.DbField("end_audio", ',')]
        [SerializeField]
        public int endWorkAudio;

        [Cyrivan.DbReader.DbField("finish_fx", ',')]
        [SerializeField]
        public int finishFX;

        [Cyrivan.DbReader.DbField("buff_temp_coef", ',')]
        [SerializeField]
        public float buff_Temp_Coef;

        [Cyrivan.DbReader.DbField("season_coef", ',')]
        [SerializeField]
        public float[] season_Coef;

        [Cyrivan.DbReader.DbField("weather_coef", ',')]
        [SerializeField]
        public float[] weather_Coef;

        [Cyrivan.DbReader.DbField("tab_icon", ',')]
        [SerializeField]
        public string tabIcon;

        /// <summary>
        /// The recipes' machine kind it makes.
        /// </summary>
        public EnumRepairEquipType plugType
        {
            get { return (EnumRepairEquipType)plugTypeId; }
            set { plugTypeId = (int)value; }
        }

        /// <summary>
        /// Fuel it holds: none for wind and grid machines.
        /// </summary>
        public int MaxFuel
        {
            get { return maxFuel > 0 ? maxFuel : (maxFuel < -1 ? -maxFuel : 0); }
        }
    }
}

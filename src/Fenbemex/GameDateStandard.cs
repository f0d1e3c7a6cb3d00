using UnityEngine;

namespace Fenbemex
{
    /// <summary>
    /// Single store of calendar constants; all derived sizes are computed from these on each call,
    /// so changing a setter changes every date computed after it.
    /// </summary>
    public class GameDateStandard
    {
        private GameDateStandard()
        {
            // 一周是几天
            DayPerWeek = 7;

            HourPerDay = 24;
            MinutePerHour = 60;
            SecondPerMinute = 60;
            MillisPerSecond = 1000;

            // 1毫秒是几个ticks
            TicksPerMillisecond = 10000;

            MaxYear = 10000;

            // Cumulative day count before each month; four 28-day months give 112 days a year, and
            // the first entry must stay 0.
            DaysToMonth = new int[]
            {0, 28, 56, 84, 112 };
        }

        private static GameDateStandard mInstance = null;


        public static GameDateStandard Instance
        {
            get
            {
                // Created lazily with no lock, so first use from two threads can build two
                // instances.
                if (mInstance == null)
                {
                    mInstance = new GameDateStandard();
                }

                return mInstance;
            }
        }

        /// <summary>
        /// 1天是几小时
        /// </summary>
        /// <value>The hour count per day.</value>
        public int HourPerDay
        {
            set;
            get;
        }
        /// <summary>
        /// 1小时是几分钟
        /// </summary>
        /// <value>The minute count per hour.</value>
        public int MinutePerHour
        {
            set;
            get;
        }
        /// <summary>
        /// 1分钟是几秒
        /// </summary>
        /// <value>The second count per minute.</value>
        public int SecondPerMinute
        {
            set;
            get;
        }
        /// <summary>
        /// 1秒钟是几毫秒
        /// </summary>
        /// <value>The millis per second.</value>
        public int MillisPerSecond
        {
            set;
            get;
        }
        /// <summary>
        /// 1毫秒是几个ticks
        /// </summary>
        /// <value>The ticks count per millisecond.</value>
        public long TicksPerMillisecond
        {
            set;
            get;
        }

        /// <summary>
        /// 每月对应的天数
        /// 每月要包含28天
        /// 
        /// 0, 28, 56, 84, 112
        /// </summary>
        /// <value>The days count to m.</value>
        public int[] DaysToMonth
        {
            set;
            get;
        }

        /// <summary>
        /// 一年中包含的天数
        /// </summary>
        /// <value>The day per year.</value>
        public int DayPerYear
        {
            get
            {
                // The last cumulative entry is the year length, 112 with the default table.
                return DaysToMonth[DaysToMonth.Length - 1];
            }
        }

        /// <summary>
        /// 一年中月份的数量
        /// </summary>
        /// <value>The month per year.</value>
        public int MonthPerYear
        {
            get
            {
                // One fewer than the entries, because the first entry stands for day zero, not a
                // month.
                return DaysToMonth.Length - 1;
            }
        }


        /*********************************************/

        /// <summary>
        /// 最大年份
        /// </summary>
        /// <value>The max year.</value>
        public int MaxYear
        {
            set;
            get;
        }

        /// <summary>
        /// 一共有多少个月
        /// </summary>
        public int MaxMonth
        {
            get
            {
                return MaxYear * MonthPerYear;
            }
        }

        /// <summary>
        /// 一周中有几天
        /// </summary>
        public int DayPerWeek
        {
            set;
            get;
        }

        /***********************************************/

        /// <summary>
        /// 一分钟中有几毫秒
        /// </summary>
        public int MillisPerMinute
        {
            get
            {
                // Int math: with the defaults a day is 24 * 3,600,000 = 86,400,000 ms, below int
                // range, but bigger unit settings can overflow.
                return SecondPerMinute * MillisPerSecond;
            }
        }

        /// <summary>
        /// 一小时中有几毫秒
        /// </summary>
        public int MillisPerHour
        {
            get
            {
                return MinutePerHour * MillisPerMinute;
            }
        }

        /// <summary>
        /// 一天中有几毫秒
        /// </summary>
        public int MillisPerDay
        {
            get
            {
                return HourPerDay * MillisPerHour;
            }
        }

        /// <summary>
        /// 一秒中有几个ticks
        /// </summary>
        public long TicksPerSecond
        {
            get
            {
                // TicksPerMillisecond is long, so this product and every larger tick size are
                // computed in long; a day is 864,000,000,000 ticks.
                return MillisPerSecond * TicksPerMillisecond;
            }
        }

        /// <summary>
        /// 一分钟中有几个ticks
        /// </summary>
        public long TicksPerMinute
        {
            get
            {
                return SecondPerMinute * TicksPerSecond;
            }
        }

        /// <summary>
        /// 一小时中有几个ticks
        /// </summary>
        public long TicksPerHour
        {
            get
            {
                return MinutePerHour * TicksPerMinute;
            }
        }

        /// <summary>
        /// 一天中有几个ticks
        /// </summary>
        public long TicksPerDay
        {
            get
            {
                return HourPerDay * TicksPerHour;
            }
        }
    }

}

using UnityEngine;

namespace Fenbemex
{
    public static class GameDateHelper
    {
        /// <summary>
        /// To readuble text. It used on the game UI.
        /// </summary>
        /// <param name="timeSpan"></param>
        /// <returns></returns>
        public static string GameTimeSpanToString(GameTimeSpan timeSpan)
        {
            // Minutes:seconds is shown only when there are no days and no hours,
            // e.g. 0.00:05:00 gives "05:00".
            if(timeSpan.Days == 0 && timeSpan.Hours == 0)
            {
                return string.Format("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
            }

            if(timeSpan.Days == 0)
            {
                return string.Format("{0:00}:{1:00}", timeSpan.Hours, timeSpan.Minutes);
            }

            // Seconds are left out when days are shown, e.g. 1.08:30:15 gives "1.08:30".
            return string.Format("{0}.{1:00}:{2:00}", timeSpan.Days, timeSpan.Hours, timeSpan.Minutes);
        }

        /// <summary>
        /// Gets the this day last time.
        /// The last time of this day, in game.
        /// </summary>
        /// <param name="dateTime">Date time.</param>
        public static GameDateTime GetThisDayLastTime(GameDateTime dateTime)
        {
            // Each unit is set to its largest value, one below its count, which gives the last
            // millisecond of the same day.
            int lastHour = GameDateStandard.Instance.HourPerDay - 1;
            int lastMinute = GameDateStandard.Instance.MinutePerHour - 1;
            int lastSecond = GameDateStandard.Instance.SecondPerMinute - 1;
            int lastMillis = GameDateStandard.Instance.MillisPerSecond - 1;

            return new GameDateTime(dateTime.Year, dateTime.Month, dateTime.Day, lastHour, lastMinute, lastSecond, lastMillis);
        }

        /// <summary>
        /// Gets the this week last time.
        /// </summary>
        /// <returns>The this week last time.</returns>
        /// <param name="dateTime">Date time.</param>
        public static GameDateTime GetThisWeekLastTime(GameDateTime dateTime)
        {
            int dayOfWeek = dateTime.DayOfWeek;
            // Days left to add up to the week end, e.g. 7 - 3 = 4 when DayOfWeek is 3; this works
            // only if DayOfWeek counts from 0 to DayPerWeek - 1.
            int weekday = GameDateStandard.Instance.DayPerWeek - dayOfWeek;

            int lastHour = GameDateStandard.Instance.HourPerDay - 1;
            int lastMinute = GameDateStandard.Instance.MinutePerHour - 1;
            int lastSecond = GameDateStandard.Instance.SecondPerMinute - 1;
            int lastMillis = GameDateStandard.Instance.MillisPerSecond - 1;

            GameDateTime result = new GameDateTime(dateTime.Year, dateTime.Month, dateTime.Day, lastHour, lastMinute, lastSecond, lastMillis);
            // The last time of day is set before moving forward, so the result is the final
            // millisecond of the week's last day.
            result = result.AddDays(weekday);

            return result;
        }

        /// <summary>
        /// Gets the this month last time.
        /// </summary>
        /// <returns>The this month last time.</returns>
        /// <param name="dateTime">Date time.</param>
        public static GameDateTime GetThisMonthLastTime(GameDateTime dateTime)
        {
            int currentMonth = dateTime.Month;
            // Month length is the difference of two cumulative entries, e.g. month 2 gives 56 - 28
            // = 28; Month must be at least 1 or the lower index is -1.
            int monthDay = GameDateStandard.Instance.DaysToMonth[currentMonth] 
                - GameDateStandard.Instance.DaysToMonth[Mathf.Max(currentMonth - 1)];

            int lastHour = GameDateStandard.Instance.HourPerDay - 1;
            int lastMinute = GameDateStandard.Instance.MinutePerHour - 1;
            int lastSecond = GameDateStandard.Instance.SecondPerMinute - 1;
            int lastMillis = GameDateStandard.Instance.MillisPerSecond - 1;

            GameDateTime result = new GameDateTime(dateTime.Year, currentMonth, monthDay, lastHour, lastMinute, lastSecond, lastMillis);

            return result;
        }

        /// <summary>
        /// Gets the total month count.
        /// </summary>
        /// <param name="dateTime">Date time.</param>
        public static int GetTotalMonth(GameDateTime dateTime)
        {
            // 前面整年的月份数
            int year = dateTime.Year - 1;
            // Only whole years before this one count, so year 1 adds no months.
            int yearMonthCount = year * GameDateStandard.Instance.MonthPerYear;

            // 本年期间经历的月份数
            int currentYearMonthCount = dateTime.Month;

            // The current month counts in full, so year 1 month 1 gives 1, not 0.
            int totalMonthCount = yearMonthCount + currentYearMonthCount;
            return totalMonthCount;
        }
    }
}

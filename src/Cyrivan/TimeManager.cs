using System;
using System.IO;
using Cyrivan.ArchiveNs;
using Fenbemex;
using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// The game clock. Game time flows with frame time unless a time stop key is held; the
    /// player wakes at EndSleepHour and is sent to sleep when the clock reaches ForceSleepHour.
    /// Saved with the archive.
    /// </summary>
    public class TimeManager : ArchivableUpdatableModule<TimeManager>
    {
        public enum JumpingType
        {
            System,
            Test,
        }

        /// <summary>
        /// Game seconds per real second: a game day lasts 24 real minutes.
        /// </summary>
        private const float GameSecondsPerSecond = 60f;

        private const int WakeUpHour = 7;

        private const int ForceSleepHour = 3;

        private GameDateTime dateTime;

        private BoolLogic timeStop = new BoolLogicOr();

        public event Action HourChangedEvent;

        public event Action PlayerForceSleepEvent;

        public GameDateTime DateTime
        {
            get { return dateTime; }
        }

        public int Year
        {
            get { return dateTime.Year; }
        }

        public int Month
        {
            get { return dateTime.Month; }
        }

        public int Day
        {
            get { return dateTime.Day; }
        }

        public int Hour
        {
            get { return dateTime.Hour; }
        }

        /// <summary>
        /// Game seconds since the start of the calendar.
        /// </summary>
        public double TotalSecond
        {
            get { return (double)dateTime.Ticks / GameDateStandard.Instance.TicksPerSecond; }
        }

        public Season SeasonPhase
        {
            get { return GetSeasonByMonth(Month); }
        }

        /// <summary>
        /// Morning 6-12, Noon 12-18, Night 18-24, LateNight 0-6.
        /// </summary>
        public DayPhaseEnum DayPhase
        {
            get
            {
                int hour = Hour;
                if (hour < 6)
                    return DayPhaseEnum.LateNight;
                if (hour < 12)
                    return DayPhaseEnum.Morning;
                return hour < 18 ? DayPhaseEnum.Noon : DayPhaseEnum.Night;
            }
        }

        public bool TimeStoped
        {
            get { return timeStop.Result; }
        }

        /// <summary>
        /// Sleep ends at this hour; sleeping at or after it wakes the next day.
        /// </summary>
        public int EndSleepHour
        {
            get { return WakeUpHour; }
        }

        /// <summary>
        /// A year has one month per season.
        /// </summary>
        public static Season GetSeasonByMonth(int month)
        {
            return (Season)(month - 1);
        }

        public void AddTimeStop(BoolLogic.IValue key)
        {
            timeStop.Add(key);
        }

        public void RemoveTimeStop(BoolLogic.IValue key)
        {
            timeStop.Remove(key);
        }

        public GameDateTime GetWakeUpTime(int year, int month, int day)
        {
            return new GameDateTime(year, month, day, WakeUpHour, 0, 0);
        }

        /// <summary>
        /// The next forced sleep after time.
        /// </summary>
        public GameDateTime GetForceSleepTime(GameDateTime time)
        {
            GameDateTime sleep = new GameDateTime(time.Year, time.Month, time.Day, ForceSleepHour, 0, 0);
            return sleep > time ? sleep : sleep.AddDays(1.0);
        }

        public void JumpToTime(GameDateTime time, JumpingType type)
        {
            SetDateTime(time, true, type);
        }

        /// <summary>
        /// To the coming wake-up: today's before EndSleepHour, else tomorrow's.
        /// </summary>
        public void JumpToWakeUpTime()
        {
            GameDateTime wakeUp = GetWakeUpTime(Year, Month, Day);
            if (Hour >= EndSleepHour)
            {
                wakeUp = wakeUp.AddDays(1.0);
            }
            SetDateTime(wakeUp, true, JumpingType.System);
        }

        /// <summary>
        /// Sets the clock; with raiseEvents a changed hour is announced. A jump never forces
        /// sleep.
        /// </summary>
        public void SetDateTime(GameDateTime time, bool raiseEvents, JumpingType type)
        {
            Debug.Log("time jump (" + type + "): " + dateTime + " -> " + time);
            GameDateTime old = dateTime;
            dateTime = time;
            if (raiseEvents && !SameHour(old, time) && HourChangedEvent != null)
            {
                HourChangedEvent();
            }
        }

        protected override void OnInit()
        {
            base.OnInit();
            dateTime = GetWakeUpTime(1, 1, 1);
        }

        protected override void Update()
        {
            if (TimeStoped)
                return;

            GameDateTime old = dateTime;
            GameDateTime forceSleep = GetForceSleepTime(old);
            dateTime = old.AddSeconds(Time.deltaTime * GameSecondsPerSecond);
            if (!SameHour(old, dateTime) && HourChangedEvent != null)
            {
                HourChangedEvent();
            }
            if (dateTime >= forceSleep && PlayerForceSleepEvent != null)
            {
                PlayerForceSleepEvent();
            }
        }

        protected override void Serialize(BinaryWriter w)
        {
            w.Write(dateTime.ToBinary());
        }

        protected override void Deserialize(BinaryReader r)
        {
            dateTime = GameDateTime.FromBinary(r.ReadInt64());
        }

        private static bool SameHour(GameDateTime a, GameDateTime b)
        {
            return a.Ticks / GameDateStandard.Instance.TicksPerHour == b.Ticks / GameDateStandard.Instance.TicksPerHour;
        }
    }
}

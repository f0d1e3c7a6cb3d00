/*
 * Works out, from TimeManager's clock and the asset loaded from Resources, which festival covers
 * the current game day and whether a festival's activity hours are running. OnLoad loads the asset
 * and subscribes to the hourly tick, and OnInit records the activity already running. Each hour,
 * OnHourChanged compares the new activity with the recorded one. Dates are packed into integers,
 * month*100+day and then *100+hour, so they can be compared directly.
 */
using System;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.Festival
{
    /// <summary>
    /// The festival of the day (festival, Max on other days) and its activity: activity is the
    /// festival's index plus one from its start hour to its end hour, else 0. OnActivityEnter
    /// tells when an activity begins, as the clock's hour changes.
    /// </summary>
    [ModuleRequire(typeof(TimeManager))]
    public class FestivalMgr : Module<FestivalMgr>
    {
        /// <summary>
        /// A game day starts at this hour: the hours before it belong to the day before.
        /// </summary>
        const int DayStartHour = 4;

        public FestivalAsset asset { get; private set; }

        public event Action<int> OnActivityEnter;

        int lastActivity;

        public FestivalEnum festival
        {
            get
            {
                // Shifting back DayStartHour hours makes 02:00 on the 5th count as the 4th.
                Fenbemex.GameDateTime day = Module<TimeManager>.Self.DateTime.AddHours(-DayStartHour);
                int today = day.Month * 100 + day.Day;
                // The first matching festival wins; asset entries at or beyond FestivalEnum.Max
                // are never returned.
                for (int i = 0; i < asset.festivals.Count && i < (int)FestivalEnum.Max; i++)
                {
                    Vector3 end = asset.festivals[i].endDate;
                    // Example: end (12, 25, 2) gives 1225 - 1 = 1224, since 02:00 on the 25th
                    // still belongs to the 24th.
                    int endDay = (int)end.x * 100 + (int)end.y - (end.z < DayStartHour ? 1 : 0);
                    if (DayKey(asset.festivals[i].startDate) <= today && today <= endDay)
                    {
                        return (FestivalEnum)i;
                    }
                }
                return FestivalEnum.Max;
            }
        }

        public int activity
        {
            get
            {
                TimeManager time = Module<TimeManager>.Self;
                // Example: month 3, day 14, hour 9 gives 31409; this uses the raw clock, not the
                // shifted day.
                int now = (time.Month * 100 + time.Day) * 100 + time.Hour;
                for (int i = 0; i < asset.festivals.Count; i++)
                {
                    FestivalAsset.FestivalData data = asset.festivals[i];
                    // The end hour is exclusive, so activity drops to 0 as that hour begins.
                    if (HourKey(data.startDate) <= now && now < HourKey(data.endDate))
                    {
                        return i + 1;
                    }
                }
                return 0;
            }
        }

        public bool HasActivity()
        {
            return activity > 0;
        }

        static int DayKey(Vector3 date)
        {
            return (int)date.x * 100 + (int)date.y;
        }

        static int HourKey(Vector3 date)
        {
            return DayKey(date) * 100 + (int)date.z;
        }

        void OnHourChanged()
        {
            int now = activity;
            // This fires on any change to a nonzero activity, including a switch between
            // festivals; falling back to 0 raises nothing.
            if (now > 0 && now != lastActivity && OnActivityEnter != null)
            {
                OnActivityEnter(now);
            }
            lastActivity = now;
        }

        protected override void OnLoad()
        {
            base.OnLoad();
            asset = Resources.Load<FestivalAsset>("FestivalAsset");
            Module<TimeManager>.Self.HourChangedEvent += OnHourChanged;
        }

        protected override void OnInit()
        {
            base.OnInit();
            // Seeding lastActivity here keeps an activity already running at start from raising
            // the event on the first tick.
            lastActivity = activity;
        }

        protected override void OnRelease()
        {
            base.OnRelease();
            if (Module<TimeManager>.Self != null)
            {
                Module<TimeManager>.Self.HourChangedEvent -= OnHourChanged;
            }
        }
    }
}

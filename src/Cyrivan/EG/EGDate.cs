using System.Collections.Generic;
using Cyrivan.ActorNs;
using Cyrivan.FavorSystemNs;
using Cyrivan.ModuleNs;
using Cyrivan.NpcRepositoryNs;
using Fenbemex;

namespace Cyrivan.EG
{
    /// <summary>
    /// One date (or going out to play) with a villager, booked for the next day in one of the
    /// villager's time windows: Reserve until that day, Prepare until the window opens, Wait while
    /// the player may start it (by the window's end, else the contract is missed), Follow once
    /// started, Event while an event is on, Finish. The date ends at its day's end. Each event
    /// costs one action point (force) and is done once; when it ends it moves the villager's mood
    /// by how much the villager likes it.
    /// </summary>
    public class EGDate
    {
        public readonly int npcID;
        public readonly int dateID;
        public readonly int timeId;
        public readonly bool isDate;
        /// <summary>
        /// Ticks of the time the date was booked.
        /// </summary>
        public readonly long reserveTime;
        public readonly int grpID;

        public EGState state { get; private set; }

        public EGStopType stopType { get; private set; }

        readonly int forceMax;
        int force;
        int mood;
        int curEvent;
        readonly List<int> doneEvents = new List<int>();
        int[] events = new int[0];

        readonly GameDateTime dateDay;
        readonly GameDateTime beginTimer;
        readonly GameDateTime finishTimer;
        readonly GameDateTime stopTimer;

        public EGDate(int npcID, int dateID, int timeId, int force, long reserveTime, bool isDate)
        {
            this.npcID = npcID;
            this.dateID = dateID;
            this.timeId = timeId;
            this.isDate = isDate;
            this.reserveTime = reserveTime;
            forceMax = force;
            this.force = force;
            grpID = Module<NpcRepository>.Self.GetDateGroupID(npcID);

            GameDateTime booked = new GameDateTime(reserveTime);
            GameDateTime day = new GameDateTime(booked.Year, booked.Month, booked.Day).AddDays(1);
            dateDay = day;
            GameTimeSpan begin;
            GameTimeSpan finish;
            Module<NpcRepository>.Self.GetTimer(npcID, timeId, out begin, out finish);
            beginTimer = day + begin;
            finishTimer = day + finish;
            stopTimer = day.AddDays(1);
            state = EGState.Reserve;
            UpdateTriggers();
        }

        public int tipTypeId
        {
            get { return isDate ? EGConst.TipType_Date : EGConst.TipType_Play; }
        }

        public bool CanStart(int npc)
        {
            return npcID == npc && state == EGState.Wait;
        }

        public bool CanEnd(int npc)
        {
            return npcID == npc && state == EGState.Follow;
        }

        public bool IsDate()
        {
            return isDate;
        }

        public bool IsDate(int npc)
        {
            return isDate && npcID == npc;
        }

        /// <summary>
        /// The player asked the villager out (the only way a date is booked).
        /// </summary>
        public bool IsInitiative()
        {
            return true;
        }

        public bool IsStart()
        {
            return state == EGState.Follow || state == EGState.Event;
        }

        public bool IsEvent()
        {
            return state == EGState.Event;
        }

        public bool IsEvent(int npc)
        {
            return npcID == npc && state == EGState.Event;
        }

        /// <summary>
        /// The event has not been done on this date yet.
        /// </summary>
        public bool IsEventTimeOut(int eventId)
        {
            return !doneEvents.Contains(eventId);
        }

        /// <summary>
        /// The date is on, with an action point left, at an event the villager's group has.
        /// </summary>
        public bool CanDoEvent(int eventId)
        {
            return state == EGState.Follow && force > 0 && System.Array.IndexOf(events, eventId) >= 0;
        }

        public bool IsReserveTime()
        {
            return state == EGState.Wait;
        }

        public bool IsShowMap()
        {
            return state != EGState.Finish;
        }

        /// <summary>
        /// The villager is gone from the world (taken by the story), which interrupts the date.
        /// </summary>
        public bool HasQuest()
        {
            return Module<ActorMgr>.Self.Get(npcID) == null;
        }

        public void Start()
        {
            state = EGState.Follow;
        }

        public void Cancel(EGStopType type)
        {
            stopType = type;
            state = EGState.Finish;
        }

        public void Cancel()
        {
            Cancel(EGStopType.None);
        }

        /// <summary>
        /// Starts the event through EGMgr, which tells of it (OnEventStart).
        /// </summary>
        public void TryStarEvent(int eventId)
        {
            if (CanDoEvent(eventId) && IsEventTimeOut(eventId))
            {
                Module<EGMgr>.Self.StartEvent(eventId);
            }
        }

        public void StartEvent(int eventId)
        {
            curEvent = eventId;
            force--;
            doneEvents.Add(eventId);
            state = EGState.Event;
        }

        /// <summary>
        /// Backs out of the event: the action point comes back and it may be done later.
        /// </summary>
        public void CancelEvent(int eventId)
        {
            if (state == EGState.Event && curEvent == eventId)
            {
                force++;
                doneEvents.Remove(eventId);
                state = EGState.Follow;
            }
        }

        /// <summary>
        /// The event is over: the villager's liking of it moves the mood.
        /// </summary>
        public void StopEvent()
        {
            if (state == EGState.Event)
            {
                mood += (int)(EGConst.EventMood * EGData.GetEventRate(grpID, curEvent));
                state = EGState.Follow;
            }
        }

        /// <summary>
        /// The events the date can go to, from the villager's group at the villager's favor.
        /// </summary>
        public void UpdateTriggers()
        {
            FavorObject favor = Module<FavorManager>.Self.GetFavorObject(npcID);
            events = EGData.GetEventIds(grpID, favor == null ? 0 : favor.FavorValue, isDate);
        }

        public int GetForceMax()
        {
            return forceMax;
        }

        public int GetForce()
        {
            return force;
        }

        public void SetForce(int value)
        {
            force = value;
        }

        public int GetMood()
        {
            return mood;
        }

        public void SetMood(int value)
        {
            mood = value;
        }

        public GameDateTime GetBeginTimer()
        {
            return beginTimer;
        }

        public GameDateTime GetFinishTimer()
        {
            return finishTimer;
        }

        public GameDateTime GetStopTimer()
        {
            return stopTimer;
        }

        /// <summary>
        /// Moves the booked date on with the clock: Prepare on its day, Wait from the window's
        /// begin.
        /// </summary>
        public void Update()
        {
            GameDateTime now = Module<TimeManager>.Self.DateTime;
            if (state == EGState.Reserve && now >= dateDay)
            {
                state = EGState.Prepare;
            }
            if (state == EGState.Prepare && now >= beginTimer)
            {
                state = EGState.Wait;
            }
        }
    }
}

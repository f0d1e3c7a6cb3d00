using System;

namespace MiraFen
{
    /// <summary>
    /// A script event: it listens on the proxy of its name while its trigger waits, and tells the
    /// trigger when a signal passes its Filter. Lower Priority fires first.
    /// </summary>
    public abstract class Event : TriggerChild
    {
        /// <summary>
        /// Single: one signal per wait of the trigger; signals that come while the trigger is busy
        /// are dropped. Multi: each of those signals runs the trigger once more.
        /// </summary>
        public enum EMode
        {
            Single,
            Multi,
        }

        public interface IMsgHandler
        {
            void OnMsg(Event e);
        }

        private IMsgHandler mMsgHandler;
        private bool mListening;

        public string Name { get; set; }

        public int Priority { get; set; }

        public EMode Mode
        {
            get
            {
                EventAttribute a = (EventAttribute)Attribute.GetCustomAttribute(GetType(), typeof(EventAttribute));
                return a == null ? EMode.Single : a.Mode;
            }
        }

        public override bool Parse()
        {
            Priority = Util.GetInt(mInfo, "priority");
            return true;
        }

        public virtual bool Filter(params object[] param)
        {
            return true;
        }

        public void SetMsgHndler(IMsgHandler msgHandler)
        {
            mMsgHandler = msgHandler;
        }

        public void Emit()
        {
            if (mMsgHandler != null)
            {
                mMsgHandler.OnMsg(this);
            }
        }

        /// <summary>
        /// Starts listening on the proxy that carries this event's name.
        /// </summary>
        public bool Init()
        {
            if (mListening)
            {
                return true;
            }
            mListening = mTrigger.Parent.Parent._EventProxyMgr.Add(this);
            return mListening;
        }

        public void Reset()
        {
            if (mListening)
            {
                mTrigger.Parent.Parent._EventProxyMgr.Remove(this);
                mListening = false;
            }
        }
    }

    /// <summary>
    /// Names the script statement an Event class reads.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class EventAttribute : Attribute
    {
        public readonly string Name;
        public readonly Event.EMode Mode;

        public EventAttribute(string name, Event.EMode mode = Event.EMode.Single)
        {
            Name = name;
            Mode = mode;
        }
    }

    /// <summary>
    /// Names the signal an EventProxy class carries to the events of the same name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class EventProxyAttribute : Attribute
    {
        public readonly string Name;
        public readonly EventProxy.EMode Mode;

        public EventProxyAttribute(string name, EventProxy.EMode mode = EventProxy.EMode.Single)
        {
            Name = name;
            Mode = mode;
        }
    }
}

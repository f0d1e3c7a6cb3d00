/*
 * EventProxy gathers parsed Events under one source and, when the source fires, emits only those
 * whose Filter accepts the arguments; subclasses hook the source in Subscribe and unhook it in
 * Unsubscribe. EventGroup parses a trigger's event nodes into Events and forwards the message
 * handler, Init and Reset to each.
 */
using System;
using System.Collections.Generic;

namespace MiraFen
{
    public abstract class EventProxy
    {
        public enum EMode
        {
            Single,
            Multi,
        }

        private List<Event> mList;

        public string Name { get; set; }

        public void Add(Event e)
        {
            // The list is made on the first Add; Count reports 0 until then.
            if (mList == null)
            {
                mList = new List<Event>(5);
            }
            mList.Add(e);
        }

        public bool Remove(Event e)
        {
            return mList.Remove(e);
        }

        public int Count { get { return mList == null ? 0 : mList.Count; } }

        public virtual bool Subscribe()
        {
            return true;
        }

        public virtual void Tick() { }

        public virtual void Unsubscribe() { }

        protected void Emit(params object[] param)
        {
            if (mList == null || mList.Count == 0)
            {
                return;
            }

            // Filter gets the same arguments passed to Emit, such as the single script from the
            // script proxies.
            List<Event> list = mList.FindAll(e => { return e.Filter(param); });
            // Sorts by ascending priority, so lower values emit first; List.Sort is not stable, so
            // equal priorities have no fixed order.
            list.Sort((x, y) => { if (x.Priority > y.Priority) { return 1; } else if (x.Priority == y.Priority) { return 0; } else { return -1; } });
            list.ForEach(e => { e.Emit(); });
        }
    }

    public class EventGroup : TriggerChild
    {
        private List<Event> mList;

        private void Add(Event e)
        {
            mList.Add(e);
        }

        public override bool Parse()
        {
            mList = new List<Event>(mInfo.ChildNodes.Count);
            foreach (System.Xml.XmlNode node in mInfo.ChildNodes)
            {
                string name = Util.GetStmtName(node);
                Event t = mFactory.CreateEvent(name);
                if (t != null)
                {
                    t.SetInfo(mFactory, node);
                    t.SetTrigger(mTrigger);
                    // Each event's Name is its statement name; unknown names and failed parses are
                    // skipped without failing Parse.
                    t.Name = name;
                    if (t.Parse())
                    {
                        Add(t);
                    }
                }
            }
            return true;
        }

        public void SetMsgHndler(Event.IMsgHandler msgHandler)
        {
            foreach (Event e in mList)
            {
                e.SetMsgHndler(msgHandler);
            }
        }

        public bool Init()
        {
            foreach (Event e in mList)
            {
                // Stops at the first event whose Init fails and returns false; earlier events have
                // already had Init called.
                if (!e.Init())
                {
                    return false;
                }
            }
            return true;
        }

        public void Reset()
        {
            mList.ForEach(e => { e.Reset(); });
        }

        public void Store(System.IO.BinaryWriter w)
        {
        }

        public void Restore(System.IO.BinaryReader r)
        {
        }
    }
}

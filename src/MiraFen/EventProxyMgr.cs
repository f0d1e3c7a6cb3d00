/*
 * Event.Init and Event.Reset call Add and Remove here; each proxy object is kept by name even
 * after it unsubscribes, so a later Add reuses it and subscribes it again. Tick reaches only
 * proxies that are subscribed.
 */
using System.Collections.Generic;

namespace MiraFen
{
    /// <summary>
    /// One proxy per signal name, made when the first event of that name listens. A proxy
    /// subscribes to its source then, and (EMode.Single) unsubscribes when its last event leaves;
    /// a Multi proxy stays subscribed until UnsubscribeAll.
    /// </summary>
    public class EventProxyMgr
    {
        private readonly Factory mFactory;
        private readonly Dictionary<string, EventProxy> mProxies = new Dictionary<string, EventProxy>();
        private readonly HashSet<EventProxy> mSubscribed = new HashSet<EventProxy>();

        public EventProxyMgr(Factory factory)
        {
            mFactory = factory;
        }

        public bool Add(Event e)
        {
            EventProxy proxy;
            if (!mProxies.TryGetValue(e.Name, out proxy))
            {
                proxy = mFactory.CreateEventProxy(e.Name);
                if (proxy == null)
                {
                    // The factory knows no proxy class for this name, so the event does not
                    // listen.
                    return false;
                }
                proxy.Name = e.Name;
                mProxies[e.Name] = proxy;
            }
            if (!mSubscribed.Contains(proxy))
            {
                // A failed Subscribe leaves the proxy known but unsubscribed and the event not
                // added; the next Add tries again.
                if (!proxy.Subscribe())
                {
                    return false;
                }
                mSubscribed.Add(proxy);
            }
            proxy.Add(e);
            return true;
        }

        public void Remove(Event e)
        {
            EventProxy proxy;
            // Short-circuits. With two events on a Single proxy, removing the first leaves Count
            // 1; removing the second unsubscribes.
            if (mProxies.TryGetValue(e.Name, out proxy) && proxy.Count > 0 && proxy.Remove(e)
                && proxy.Count == 0 && mFactory.ProxyMode(e.Name) == EventProxy.EMode.Single
                && mSubscribed.Remove(proxy))
            {
                proxy.Unsubscribe();
            }
        }

        public void Tick()
        {
            // mSubscribed must not change during this loop, since a HashSet changed during foreach
            // throws.
            foreach (EventProxy proxy in mSubscribed)
            {
                proxy.Tick();
            }
        }

        public void UnsubscribeAll()
        {
            foreach (EventProxy proxy in mSubscribed)
            {
                proxy.Unsubscribe();
            }
            mSubscribed.Clear();
        }
    }
}

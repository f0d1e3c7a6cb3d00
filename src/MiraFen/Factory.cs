using System;
using System.Collections.Generic;
using System.Xml;

namespace MiraFen
{
    /// <summary>
    /// Makes the parts of a script from their statement names. It knows the classes of the
    /// namespaces registered with it: an Event or EventProxy by its attribute's name (else its
    /// class name less "Event" / "EventProxy"), an action by its class name (less "Action"), a
    /// condition by its class name less "Condition". A game's factory adds its own namespace and
    /// says where its scripts are.
    /// </summary>
    public class Factory
    {
        private readonly Dictionary<string, Type> mEvents = new Dictionary<string, Type>();
        private readonly Dictionary<string, Type> mProxies = new Dictionary<string, Type>();
        private readonly Dictionary<string, EventProxy.EMode> mProxyModes = new Dictionary<string, EventProxy.EMode>();
        private readonly Dictionary<string, Type> mActions = new Dictionary<string, Type>();
        private readonly Dictionary<string, Type> mConditions = new Dictionary<string, Type>();

        public Factory()
        {
            Register("MiraFen");
        }

        protected void Register(string ns)
        {
            foreach (Type t in typeof(Factory).Assembly.GetTypes())
            {
                if (t.Namespace != ns || t.IsAbstract)
                {
                    continue;
                }
                if (typeof(Event).IsAssignableFrom(t))
                {
                    EventAttribute a = (EventAttribute)Attribute.GetCustomAttribute(t, typeof(EventAttribute));
                    mEvents[a != null ? a.Name : Strip(t.Name, "Event")] = t;
                }
                else if (typeof(EventProxy).IsAssignableFrom(t))
                {
                    EventProxyAttribute a = (EventProxyAttribute)Attribute.GetCustomAttribute(t, typeof(EventProxyAttribute));
                    string name = a != null ? a.Name : Strip(t.Name, "EventProxy");
                    mProxies[name] = t;
                    mProxyModes[name] = a != null ? a.Mode : EventProxy.EMode.Single;
                }
                else if (typeof(ActionImmediate).IsAssignableFrom(t))
                {
                    mActions[Strip(t.Name, "Action")] = t;
                }
                else if (typeof(Condition).IsAssignableFrom(t))
                {
                    mConditions[Strip(t.Name, "Condition")] = t;
                }
            }
        }

        private static string Strip(string name, string prefix)
        {
            return name.StartsWith(prefix) && name.Length > prefix.Length ? name.Substring(prefix.Length) : name;
        }

        private static T Create<T>(Dictionary<string, Type> types, string name) where T : class
        {
            Type t;
            return name != null && types.TryGetValue(name, out t) ? (T)Activator.CreateInstance(t) : null;
        }

        public Event CreateEvent(string name)
        {
            return Create<Event>(mEvents, name);
        }

        public EventProxy CreateEventProxy(string name)
        {
            return Create<EventProxy>(mProxies, name);
        }

        public EventProxy.EMode ProxyMode(string name)
        {
            EventProxy.EMode mode;
            return mProxyModes.TryGetValue(name, out mode) ? mode : EventProxy.EMode.Single;
        }

        public ActionImmediate CreateAction(string name)
        {
            return Create<ActionImmediate>(mActions, name);
        }

        public Condition CreateCondition(string name)
        {
            return Create<Condition>(mConditions, name);
        }

        /// <summary>
        /// The assignment named by the statement's attribute (e.g. set="+").
        /// </summary>
        public Functor GetFunctor(XmlNode info, string key)
        {
            return new Functor(Util.GetString(info, key));
        }

        /// <summary>
        /// The script of that id (its root node), or null when there is none.
        /// </summary>
        public virtual XmlNode LoadScript(int id)
        {
            return null;
        }
    }
}

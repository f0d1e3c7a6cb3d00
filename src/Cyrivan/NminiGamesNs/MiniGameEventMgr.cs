/*
 * Routes mini-game events by type through one lazily created shared instance. Each type's handlers
 * are combined into a single multicast delegate, and DispatchEvent calls them in subscription
 * order.
 */
using System;
using System.Collections.Generic;

namespace Cyrivan.NminiGamesNs
{
    /// <summary>
    /// The mini-games' events by type (an animation's end, entering the catch-cow game...).
    /// </summary>
    public class MiniGameEventMgr
    {
        static MiniGameEventMgr instance;

        public static MiniGameEventMgr Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MiniGameEventMgr();
                }
                return instance;
            }
        }

        readonly Dictionary<EEventType, Action<EventArg>> handlers = new Dictionary<EEventType, Action<EventArg>>();

        public void SubscribeEvent(EEventType type, Action<EventArg> handler)
        {
            Action<EventArg> current;
            // A missing type leaves current null, and null plus handler is just handler.
            handlers.TryGetValue(type, out current);
            handlers[type] = current + handler;
        }

        public void UnsubscribeEvent(EEventType type, Action<EventArg> handler)
        {
            Action<EventArg> current;
            if (handlers.TryGetValue(type, out current))
            {
                // Delegate subtraction removes the last matching subscription. Removing the final
                // handler leaves a null entry, which DispatchEvent checks for.
                handlers[type] = current - handler;
            }
        }

        public void DispatchEvent(EEventType type, EventArg arg)
        {
            Action<EventArg> current;
            // The null check covers types whose handlers have all been unsubscribed.
            if (handlers.TryGetValue(type, out current) && current != null)
            {
                current(arg);
            }
        }
    }
}

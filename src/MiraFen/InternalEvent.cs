/*
 * Holds one lazily created, shared set of script lifecycle events; the script manager raises begin
 * after a script starts, before-end ahead of stopping it, and end once it is gone from the running
 * list.
 */
using System;

namespace MiraFen
{
    /// <summary>
    /// The script engine's own signals: a script began, is about to end, ended.
    /// </summary>
    public class InternalEvent
    {
        private static InternalEvent instance;

        public static InternalEvent Instance
        {
            get
            {
                // Created on first access, without locking.
                if (instance == null)
                {
                    instance = new InternalEvent();
                }
                return instance;
            }
        }

        public event Action<PsScript> eventScriptBegin;
        public event Action<PsScript> eventScriptEndBefore;
        public event Action<PsScript> eventScriptEnd;

        public void ScriptBegin(PsScript script)
        {
            // With no subscribers the raise is skipped, so an unheard signal never throws.
            if (eventScriptBegin != null)
            {
                eventScriptBegin(script);
            }
        }

        public void ScriptEndBefore(PsScript script)
        {
            if (eventScriptEndBefore != null)
            {
                eventScriptEndBefore(script);
            }
        }

        public void ScriptEnd(PsScript script)
        {
            if (eventScriptEnd != null)
            {
                eventScriptEnd(script);
            }
        }
    }
}

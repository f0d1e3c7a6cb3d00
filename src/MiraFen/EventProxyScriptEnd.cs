/*
 * Relays InternalEvent's script-end notification to the registered events with the script as the
 * sole argument, ignoring null scripts.
 */
using System;

namespace MiraFen
{
    public class EventProxyScriptEnd : EventProxy
    {
        void ScriptEnd(PsScript script)
        {
            if (script == null)
            {
                return;
            }
            Emit(script);
        }

        public override bool Subscribe()
        {
            if (!base.Subscribe())
            {
                return false;
            }
            // Subscribe and Unsubscribe must be paired, or the handler stays attached to the
            // shared InternalEvent instance.
            InternalEvent.Instance.eventScriptEnd += ScriptEnd;
            return true;
        }

        public override void Unsubscribe()
        {
            InternalEvent.Instance.eventScriptEnd -= ScriptEnd;
            base.Unsubscribe();
        }
    }
}

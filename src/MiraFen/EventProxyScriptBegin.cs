/*
 * Relays InternalEvent's script-begin notification to the registered events, passing the script as
 * the one argument their Filter expects.
 */
using System;

namespace MiraFen
{
    public class EventProxyScriptBegin : EventProxy
    {
        void ScriptBegin(PsScript script)
        {
            if (script == null)
            {
                // Null scripts are dropped before any filtering.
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
            InternalEvent.Instance.eventScriptBegin += ScriptBegin;
            return true;
        }

        public override void Unsubscribe()
        {
            // Removal matches the same instance's method, as in Subscribe.
            InternalEvent.Instance.eventScriptBegin -= ScriptBegin;
            base.Unsubscribe();
        }
    }
}

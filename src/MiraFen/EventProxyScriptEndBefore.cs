/*
 * Relays InternalEvent's eventScriptEndBefore notification to the registered events, passing the
 * non-null script as the single argument that EventScriptEndBefore.Filter checks.
 */
using System;

namespace MiraFen
{
    public class EventProxyScriptEndBefore : EventProxy
    {
        void ScriptEndBefore(PsScript script)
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
            InternalEvent.Instance.eventScriptEndBefore += ScriptEndBefore;
            return true;
        }

        public override void Unsubscribe()
        {
            // Unhooked before base.Unsubscribe, the reverse of Subscribe's order.
            InternalEvent.Instance.eventScriptEndBefore -= ScriptEndBefore;
            base.Unsubscribe();
        }
    }
}

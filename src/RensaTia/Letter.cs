/*
 * Turns "CloseLetter" messages into script events. The proxy unboxes the first message value as an
 * int text id and emits it, and the Event matches it against the trigger's textId.
 */
using MiraFen;
using Cyrivan.MessageSystem;

namespace RensaTia
{
    [EventProxyAttribute("WhenLetterClose")]
    public class WhenLetterCloseProxy : EventProxy
    {
        public WhenLetterCloseProxy()
        {

        }

        public override bool Subscribe()
        {
            MessageManager.Instance.Subscribe("CloseLetter", CloseLetterHandler);
            return true;
        }

        void CloseLetterHandler(object[] objs)
        {
            // The cast needs objs[0] to be a boxed int; any other type throws
            // InvalidCastException.
            Emit((int)objs[0]);
        }

        public override void Unsubscribe()
        {
            MessageManager.Instance.Unsubscribe("CloseLetter", CloseLetterHandler);
        }

    }

    [EventAttribute("WhenLetterClose")]
    public class WhenLetterClose : Event
    {
        public WhenLetterClose()
        {

        }

        public override bool Filter(params object[] param)
        {
            int textId = Util.GetVarRefOrValue(mInfo, "textId", VarValue.EType.Int, mTrigger).GetInt();
            if (textId == (int)param[0])
            {
                return true;
            }
            return false;
        }
    }
}

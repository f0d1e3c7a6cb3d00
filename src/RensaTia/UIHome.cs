/*
 * Raises a script event when the home name editing UI closes. The proxy forwards every
 * "HomeNameEditUIClose" message array unchanged. The Event's Filter accepts all of them, so each
 * close fires the trigger.
 */
using MiraFen;
using Cyrivan.MessageSystem;

namespace RensaTia
{
    /// <summary>
    /// 家园名字编辑结束
    /// </summary>
    [EventProxyAttribute("OnEditHomeNameEnd")]
    public class OnEditHomeNameEndProxy : EventProxy
    {
        public OnEditHomeNameEndProxy()
        {

        }

        public override bool Subscribe()
        {
            MessageManager.Instance.Subscribe("HomeNameEditUIClose", EditEnd);
            return true;
        }

        void EditEnd(object[] param)
        {
            Emit(param);
        }

        public override void Unsubscribe()
        {
            MessageManager.Instance.Unsubscribe("HomeNameEditUIClose", EditEnd);
        }

    }

   	[EventAttribute("OnEditHomeNameEnd")]
	public class OnEditHomeNameEnd : Event
	{
		public OnEditHomeNameEnd()
		{

		}

		public override bool Filter(params object[] param)
		{
            // The payload is ignored and no condition is checked.
            return true;
        }
    }
}

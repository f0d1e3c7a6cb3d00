/*
 * Relays synthesis-related messages to scripts. "SythnessResult" arrays are forwarded whole and
 * matched on a success flag plus an optional item id. "AutomataMachine" messages are forwarded
 * only for the Open command, and their Event accepts all of them. "NeedFixSynthesisMathineEvent"
 * carries an int id that is compared with fixId.
 */
using MiraFen;
using Cyrivan.MessageSystem;

namespace RensaTia
{
    /// <summary>
    /// 合成
    /// </summary>
    [EventProxyAttribute("Synthesis_End")]
    public class SynthesisEndProxy : EventProxy
    {
        public SynthesisEndProxy()
        {

        }

        public override bool Subscribe()
        {
            MessageManager.Instance.Subscribe("SythnessResult", SythnessResult);
            return true;
        }

        public void SythnessResult(object[] objs)
        {
            Emit(objs);
        }

        public override void Unsubscribe()
        {
            MessageManager.Instance.Unsubscribe("SythnessResult", SythnessResult);
        }
    }

   	[EventAttribute("Synthesis_End")]
	public class SynthesisEnd : Event
	{
        public SynthesisEnd()
		{

		}

		public override bool Filter(params object[] param)
		{
            bool result = Util.GetVarRefOrValue(mInfo, "result", MiraFen.VarValue.EType.Bool, mTrigger).GetBool();
            int itemId = Util.GetVarRefOrValue(mInfo, "itemId", MiraFen.VarValue.EType.Int, mTrigger).GetInt();
            // A negative itemId skips the item check, so only the bool in param[0] must equal
            // result. Otherwise param[1] must also equal itemId; for example, itemId 7 with result
            // true needs (true, 7).
            if (itemId < 0)
            {
                return result == (bool)param[0];
            }
            else
            {
                return result == (bool)param[0] && itemId == (int)param[1];
            }

		}
	}

    #region 打开自动机械

    [EventProxyAttribute("OnSynthesisOperate")]
    public class OnSynthesisOperateProxy : EventProxy
    {
        public OnSynthesisOperateProxy()
        {

        }

        public override bool Subscribe()
        {
            MessageManager.Instance.Subscribe("AutomataMachine", OperateWorkbench);
            return true;
        }

        /// <summary>
        /// 目前只需处理打开
        /// </summary>
        /// <param name="objs"></param>
        public void OperateWorkbench(object[] objs)
        {
            // The command is the first message element, read as an int and compared with Open.
            // Other commands are not emitted, so the always-true Filter below never receives them
            // from this proxy.
            if ((int)objs[0] == (int)EAutomataMachineCmd.Open)
            {
                Emit(objs);
            }
        }

        public override void Unsubscribe()
        {
            MessageManager.Instance.Unsubscribe("AutomataMachine", OperateWorkbench);
        }
    }

    [EventAttribute("OnSynthesisOperate")]
    public class OnSynthesisOperate : Event
    {
        public OnSynthesisOperate()
        {

        }

        public override bool Filter(params object[] param)
        {
            return true;
        }
    }


    #endregion

    #region 请求修理自动机械

    [EventProxyAttribute("NeedFixSynthesisMachine")]
    public class NeedFixSynthesisMachine : EventProxy
    {
        public NeedFixSynthesisMachine()
        {

        }

        public override bool Subscribe()
        {
            MessageManager.Instance.Subscribe("NeedFixSynthesisMathineEvent", HandlerNeedFix);
            return true;
        }

        public void HandlerNeedFix(object[] objs)
        {
            // Only the first message element is emitted, unboxed as an int.
            Emit((int)objs[0]);
        }

        public override void Unsubscribe()
        {
            MessageManager.Instance.Unsubscribe("NeedFixSynthesisMathineEvent", HandlerNeedFix);
        }
    }

    [EventAttribute("NeedFixSynthesisMachine")]
    public class NeedFixSynthesisMachineEnd : Event
    {
        public NeedFixSynthesisMachineEnd()
        {

        }

        public override bool Filter(params object[] param)
        {
            int fixId = Util.GetVarRefOrValue(mInfo, "fixId", VarValue.EType.Int, mTrigger).GetInt();
            return fixId == (int)param[0];
        }
    }

    #endregion


}

namespace Cyrivan.EG
{
    /// <summary>
    /// States run in order from the reservation through to the end.
    /// </summary>
    public enum EGState
    {
        Reserve,//预约
        Prepare,//准备
        Wait,	//等待
        Follow,	//跟随
        Event,	//事件
        Finish	//结束
    }
}

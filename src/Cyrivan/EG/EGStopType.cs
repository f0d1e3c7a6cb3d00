namespace Cyrivan.EG
{
    /// <summary>
    /// None is a normal end; every other member names the reason the event stopped early.
    /// </summary>
    public enum EGStopType
    {
        None,		//正常
        GiveUp,   //放弃
        Sleep,		//睡觉
        MissedContract,//错过约定
        ActionValue, //行为点
        MoodValue,	//心情值
        Interrupt,	//NPC主能力打断
        Jealous,	//嫉妒
        TimeOut,    //reach limit
        BreakUp, // break up or divorce
        Festival, //节日
    }
}

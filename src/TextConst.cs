/*
 * Holds integer text IDs grouped by game feature, plus month tables, language suffixes and
 * preference key strings; GetDay picks a singular or plural day text and formats the count into
 * it.
 */
using UnityEngine;

public class TextConst
{
    /// <summary>
    /// Each constant is an ID for a localised string, of the kind passed to TextMgr.GetStr.
    /// </summary>
    public const int Money = 100382;

    //店铺相关
    public const int PlayShoppingAnim = 100513;
    public const int ForcePlayerSleep = 100514;

    //合成机器相关
    public const int ShowBuySynthMachine = 100386;
    public const int SynthSucces = 100157; // "合成成功";
    public const int SynthFailed = 100158; // "合成失败";
    public const int GetRewardList = 201380; // "领取列表";
    public const int AlreadyGotSynthMachine = 201381; //"你已经拥有它了";
	public const int Confirm = 100050;		//确认
	public const int Cancel = 100051;		//取消
	
	//BangSwampRoam相关
	public const int LearnBookSucces = 201382; //"成功"
	public const int LearnBookFaild = 100160; //"失败"
	public const int Gobang = 201387;          //五子棋
	public const int GobangQuitTips = 201395;  //退出五子棋需下满三局
	public const int CaiQuan = 102098;         //猜拳
	public const int SnowBallFight = 100808;    //雪球大战
	public const int Gobang_Win = 201388;      //恭喜你赢了
	public const int Gobang_Lose = 201389;     //你输了
	public const int Gobang_Draw = 201390;     //和棋
	
	
	//合成
	public const int SynthCost_Gold = 201383; //"所需{0}金币"
	public const int NotEnoughMoney = 201384; //"金币不足！"
	public const int SynthsisStamina = 100308; //"精力值"
	public const int NotEnoughStaminaForSynthesis = 201385; //"合成界面使用"
	public const int SynthesisUpgrade = 201386; //"研究室升级"
    /// <summary>
    /// Shares its value with SynthesisUpgrade; the two are separate constants, so editing one
    /// leaves the other unchanged.
    /// </summary>
    public const int Research = 201386; //"研究"

    //大宗购买面板
    public const int MissionMat = 9;
    public const int AutomataMat = 100018;

    //约会限定行为
    public const int EngagementStart = 100376;
    public const int EngagementEnd = 102034;
    public const int Play = 102040;
    public const int PlayStart = 102041;
    public const int PlayEnd = 102042;
    public const int Confession = 102043;
    public const int Marriage = 102091;
    public const int BreakUp = 103021;
	// 家园
	public const int Fetch = 52;		// 收取
	public const int SynthesisUpgrade_MatTitle = 100289;
	/// <summary>
	/// Has the same value as SynthesisUpgrade_MatTitle, just as the two SecondTitle/BlueTitle and
	/// the two LV constants below share values.
	/// </summary>
	public const int CreationFactoryUpgrade_MatTitle = 100289;          // "升级消耗"
    public const int SynthesisUpgrade_BlueTitle = 100290;
	public const int CreationFactoryUpgrade_SecondTitle = 100290;
    public const int SynthesisUpgrade_LV = 100288;                     // "0 / 25"
    public const int CreationFactoryUpgrade_LV = 100288;
	public const int SynthesisUpgrade_Place = 100511;				    //"t"
	public const int TreeCanNotBeCut = 100297;	//树木不可砍伐
	public const int StoneCanNotBeCut = 100298;  //石头不可开采

    //时间
    public const int Time = 201371;
    public const int Day = 201372;
    public const int Hour = 201373;
    public const int Minute = 201374;
    public const int Second = 201375;

    //研究室
    public const int NotEnoughNum = 100906;

    //机器燃料
    public const int MachineFuelEnough = 100837;
    public const int CookMachineTooManyMats = 100967;
    public const int CanNotUseAsFuel = 100838;          //不能使用该材料当燃料
    public const int FuelNotEnough = 201377;            //"燃料量不足无法启动机器。请检查工作台"
    public const int AutomataFinished = 201378;         //个自动机完成，检查问号并领取奖励
    public const int MachineAddFuel = 201379;           //你可以向工作台添加燃料来确保自动化机工作

    //大小要对得上
    public const int AutoataNum = 100401;               //当前正在运行的自动化机数量为
    public const int NeedMats = 100402;                 //(大宗购买所需的原料数是
    public const int NeedWorkBench = 100403;            //在无操作{0}小时后会停止，请补充原料。
    public const int Make = 100081;
    public const int Take = 100184;
    public const int Replenish = 100499;
    public const int MaxAutomaNum = 100500;
    public const int CancelAutomaTips = 100496;

    //树木砍伐
    public const int TreeKickMaxCount = 100521;

    //背包工作交互状态
    public const int PlantInteraction = 100184;                 //交互
    public const int SelectItemNum = 100569;                    //选择数量

    //炉灶机器
    public const int TurnOnPower       = 100793;
    public const int TurnOffPower      = 100794;
    public const int PowerEnergy       = 100795;
    public const int TurnOnBuff        = 100796;
    public const int TurnOffBuff       = 100797;
    public const int GetCookedFood     = 100798;
    public const int AddCookMats       = 100799;
    /// <summary>
    /// AddCookMats, AddDryMats and GetDryedMats all share one value.
    /// </summary>
    public const int AddDryMats        = 100799;
    public const int GetDryedMats      = 100799;

    public const int Check             = 100283;//查看
    public const int TimelastNotEnough = 101000;//用时不足

    //溜溜
    public const int Yes = 100140;
    public const int No = 100141;
    /// <summary>
    /// Shares its value with TurnOffPower.
    /// </summary>
    public const int TeetGameStart = 100794;//游戏开始
    public const int TeeterGameNPCTips_Want = 102858;//你想要{0}个萝卜？
    public const int TeeterGameNPCTips_Higher = 102859;//玩的太小了点，换大点的溜溜吧！
    public const int TeeterGameNPCTips_Lower = 102860;//太大了又不方便携带，换小点的？

    //划线小游戏
    public const int DrawLineGameEndQuitTips = 102904; //通关后不扣水果直接退出

    //买广告或者买海报
    public const int ShouldBuyAdvertisement = 101001; //需要购买17章广告
    public const int CanNotBuyAdvertisement = 101065; //该章节无广告
    public const int AlreadyBuyAdvertisement = 101002;//已经购买广告

    //找星星通关后无需结算直接退出
    public const int ConstellationGameEndQuitTips = 102904;

    //秋千
    public const int SwingTimeNotMatch = 102987;
    public const int SwingRound = 103078;

    //快速模式
    public const int WhetherApplyChange   = 64; //是否应用快速模式
    public const int ApplyFastMode        = 72; //是否确定
    public const int WillApplyInStartMenu = 101029; //应用快速模式需要重启游戏，是否确定

    public const int YearMonthDayTemplate   = 100337; //年月日

    //意见箱
    public const int FoundABug = 101083;
    /// <summary>
    /// Static but not readonly, so its entries can be reassigned at run time.
    /// </summary>
    public static int[] AutomataTabNames = { 100118, 100480, 0, 100069, 100328 };

    #region 日期
    //$##: An index of a month in a year
    //$$$: An index of a season in a year
    //$: An index of a day in a season
    public static readonly int[] MonthNameId = { 0, 100434, 100435, 100436, 100437, 100438, 100439, 100440, 100441, 100442, 100443, 100444, 100445 };
    /// <summary>
    /// Entry 0 of MonthNameId and of MonthName is a placeholder so that month numbers 1 to 12 index
    /// both arrays directly; each array has 13 entries, and they must stay aligned.
    /// </summary>
    public static readonly string[] MonthName = {string.Empty,  "January",  "February", " March", " April", "May",     "June",  "July",  "Aguest",  "September", "October", "November", "December"};
    #endregion

    #region 语言
    /// <summary>
    /// Three suffix strings; the second and third are identical.
    /// </summary>
    public static readonly string[] LanguageExtra = { "CN", "EN", "EN" };

    /// <summary>
    /// Keeps a preference key name together with the two locale values stored under it.
    /// </summary>
    public class PlayerPreferKey
    {
        public const string Language = "Language";
        public const string ZH_CN = "zh_CN";
        public const string EN_US = "en_US";
    }
    #endregion
    
    /// <summary>
    /// Counts above 1 use text 100568 and all others, including 0 and negatives, use 100567; for
    /// example, GetDay(3) formats the count 3 into 100568.
    /// </summary>
    public static string GetDay(int dayCount)
    {
        return string.Format(dayCount > 1 ? TextMgr.GetStr(100568) : TextMgr.GetStr(100567), dayCount.ToString());
    }
}

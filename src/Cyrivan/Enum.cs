using UnityEngine;

namespace Cyrivan
{
    public enum Result
    {
        Running,
        Success,
        Failure,

        /// <summary>
        /// Max equals the count of members before it, here 3; add new members above it.
        /// </summary>
        Max
    }

    public enum DayPhaseEnum
    {
        Morning,
        Noon,
        Night,
        LateNight,

        /// <summary>
        /// Max is 4, one past LateNight.
        /// </summary>
        Max
    }

    public enum CompareType
    {
        Equal,
        EqualNot,
        Greater,
        GreaterOrEqual,
        Less,
        LessOrEqual
    }

    public enum DayBeginEventPriority
    {
        Weather,
        Script,
        SceneItemMissionBoard,
        OrderMission,

        /// <summary>
        /// Values follow declaration order 0 to 3; reordering changes every compared or stored
        /// value.
        /// </summary>
        Max
    }

    public enum Gender
    {
        Male,
        Female,

        Max
    }

    public enum FestivalEnum
    {
        /// <summary>
        /// 太阳节
        /// </summary>
        DayOfTheBrightSun,
        /// <summary>
        /// 亡灵节
        /// </summary>
        DayOfMemories,
        /// <summary>
        /// 丰收节
        /// </summary>
        Autumn,
        /// <summary>
        /// 冬至节
        /// </summary>
        WinterSolstics,
        /// <summary>
        /// Max is 4, the number of festivals.
        /// </summary>
        Max
    }
}

public enum EVCCategory
{
	/// <summary>
	/// Values are fixed and gapped; none exceed 255, so each fits in a byte.
	/// </summary>
	cgAbstract = 0,

	//武器（一字型）
	cgSword = 1,
	cgShield = 2,
	cgGun = 3,
	cgVehicle = 4,
	cgAircraft = 5,
	cgBoat = 6,

	cgBow = 7,
	cgAxe = 8,
	cgRobot = 9,
	cgAITurret = 10,

	cgLgSword = 16,
	cgDbSword = 17,

	// 装备 (T型)  artilleryType种类： 1-头4-手2-身体5-下肢6-装饰
	cgHeadArmor = 224,
	cgBodyArmor = 225,
	cgArmAndLegArmor = 226,
	cgHandAndFootArmor = 227,
	cgDecorationArmor = 228,

	//Ccc  物品（方型）
	cgObject = 254,
}

namespace Cyrivan
{
    /// <summary>
    ///    手上物品的类型
    /// </summary>
	public enum HoldItemType
    {
        /// <summary>
        /// 空
        /// </summary>
        Empty,
        /// <summary>
        /// 单手剑
        /// </summary>
        Sword,         
        /// <summary>
        /// 铲子
        /// </summary>
        Shovel,         
        /// <summary>
        /// 礼物
        /// </summary>
        Gift,         
        /// <summary>
        /// 钻头
        /// </summary>
        Drill,         
        /// <summary>
        /// 最大
        /// </summary>
        Max             
    }

}

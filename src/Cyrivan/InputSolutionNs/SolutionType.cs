/*
 * Input scheme identifiers for gameplay, menus, dialogs, minigames and UI screens.
 */
namespace Cyrivan.InputSolutionNs
{
    public enum SolutionType
    {
        Gaming,
        Ui,
        Dialog,
        Releaver,
        MiniFishing,
        MiniDarts,
        MiniCatchCow,
        PKGame,
        CutScene,
        PlayerEditUI,    //Character角色编辑UI
        MainMenu,
        PackageUI,
        PackageUI_NotMain,
        PackageUI_Exchange,
        WholeMap,
        WholeMap_StandAlone,
        MissionBoard,
        UIBase,
        Empty,
        CommunityUI,
        RewardTips,
        ChoiceTips,
        ChoiceTips_Num,
        FarmBuilding,
        AutomataMachine,
        Sit,
        ArchiveUI,
        HomeUpgradeUI,
        TeeterGame,
        GiveGiftUI,
        OrderDishesUI,
        MissionBoardUI,
        CreationBoardUI,
        MailUI,
        UIGuide,
        LevelSelect,
        PlayerAbilityUI,
        ColorConfig, //配装游戏
        /// <summary>
        /// Values are implicit, so dropping this member would lower GoBang and every later value by
        /// one.
        /// </summary>
        DO_NOT_USE_THIS_CAUSE_IT_WAS_ALREADY_DELETED_1,
        GoBang,      // 五子棋
        DrawLineGame,// 连线游戏
        Swing,       //荡秋千
        BalloonGame, // 气球小游戏
        SnowBall,    // 雪球游戏
        SlotMachine, //老虎机
        Constellation,           //星座
        CamCapture,
        CrowdedMilk, //挤奶小游戏
        DancingGame,  //舞蹈小游戏

        /// <summary>
        /// Max is forty-nine, the number of members before it.
        /// </summary>
        Max
    }
}

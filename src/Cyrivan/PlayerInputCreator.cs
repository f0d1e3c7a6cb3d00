/*
 * Module that, when loaded, adds PlayerInput_Test to Root/PlayerInput and registers one new
 * solution instance for each listed SolutionType with InputSolutionModule. It then pushes Gaming
 * as the first active solution. The ModuleRequire attribute names Player and InputSolutionModule
 * as required modules. Registration comes before the push so that Gaming already has an instance
 * when it is pushed.
 */
using Cyrivan.InputSolutionNs;
using UnityEngine;
using Cyrivan.ModuleNs;

namespace Cyrivan
{
    /// <summary>
    /// 添加在Root物体上
    /// </summary>
    [ModuleRequire(typeof(Player), typeof(InputSolutionModule))]
    public class PlayerInputCreator : Module<PlayerInputCreator> 
    {
        protected override void OnLoad()
        {
            base.OnLoad();

            // Root/PlayerInput must exist; if Find returns null, AddComponent throws.
            GameObject PlayerInputGo = GameObject.Find("Root/PlayerInput");
            PlayerInputGo.AddComponent<PlayerInput_Test>();// 挂上脚本
            // Must come before the push below, because Push refers to Gaming only by its type.
            Init();

            // push solution
            InputSolutionModule.Self.Push(SolutionType.Gaming);
        }

        private void Init()
        {
            // Each Set creates a new instance, so every solution type starts with its own state.
            InputSolutionModule.Self.Set(SolutionType.Gaming, new GamingSolution());
            InputSolutionModule.Self.Set(SolutionType.Ui, new UiSolution());
            InputSolutionModule.Self.Set(SolutionType.Releaver, new ReleaverSolution());
            InputSolutionModule.Self.Set(SolutionType.CutScene, new CutSceneSolution());
            InputSolutionModule.Self.Set(SolutionType.PlayerEditUI, new PlayerEditUISolution());
            // MainMenuUISolution is also the base class of the WholeMap solution registered below.
            InputSolutionModule.Self.Set(SolutionType.MainMenu, new MainMenuUISolution());
            InputSolutionModule.Self.Set(SolutionType.PackageUI, new PackageUISolution());
            InputSolutionModule.Self.Set(SolutionType.PackageUI_NotMain, new PackageUI_NotMain_Solution());  //根基地独立背包UI
            InputSolutionModule.Self.Set(SolutionType.PackageUI_Exchange, new PackageExchangeSolution());
            // The WholeMap type uses the main-menu-based map solution, with gamepad zoom scaled by
            // 0.01.
            InputSolutionModule.Self.Set(SolutionType.WholeMap, new WholeMapSolution());
            // The standalone map type uses the UIBase-based solution, with gamepad zoom scaled by
            // 0.1 and map transfer on confirm release.
            InputSolutionModule.Self.Set(SolutionType.WholeMap_StandAlone, new WholeMapSolution_NotMain()); //非主地图独立地图UI
            InputSolutionModule.Self.Set(SolutionType.MiniFishing, new MiniFishingSolution());
            InputSolutionModule.Self.Set(SolutionType.MiniDarts, new MiniDartsSolution());
            InputSolutionModule.Self.Set(SolutionType.Dialog, new DialogSolution());
            InputSolutionModule.Self.Set(SolutionType.MissionBoard, new MissionBoardSolution());
            // UIBaseSolution is registered on its own here and is also the base of the standalone
            // map solution.
            InputSolutionModule.Self.Set(SolutionType.UIBase, new UIBaseSolution());
            InputSolutionModule.Self.Set(SolutionType.Empty, new EmptySolution());
            InputSolutionModule.Self.Set(SolutionType.CommunityUI, new CommunitySolution());
            InputSolutionModule.Self.Set(SolutionType.ArchiveUI, new ArchiveUISolution());
            InputSolutionModule.Self.Set(SolutionType.MiniCatchCow, new MiniCatchCowSolution());
            InputSolutionModule.Self.Set(SolutionType.PKGame, new PKGameSolution());
            InputSolutionModule.Self.Set(SolutionType.RewardTips, new RewardTipsSolution());
            InputSolutionModule.Self.Set(SolutionType.ChoiceTips, new ChoiceTipSolution());
            InputSolutionModule.Self.Set(SolutionType.ChoiceTips_Num, new ChoiceTipSolution_WithNum());
            InputSolutionModule.Self.Set(SolutionType.FarmBuilding, new FarmBuildingModeSolution());
            InputSolutionModule.Self.Set(SolutionType.AutomataMachine, new AutomataMachineSolution());
            InputSolutionModule.Self.Set(SolutionType.Sit, new SitSolution());
            InputSolutionModule.Self.Set(SolutionType.TeeterGame, new TeeterGameSolution());
            InputSolutionModule.Self.Set(SolutionType.DrawLineGame, new DrawLineGameSolution());
            InputSolutionModule.Self.Set(SolutionType.Constellation, new ConstellationGameSolution());
            InputSolutionModule.Self.Set(SolutionType.HomeUpgradeUI, new HomeUpgradeSolution());
            InputSolutionModule.Self.Set(SolutionType.GiveGiftUI, new GiveGiftSolution());
            InputSolutionModule.Self.Set(SolutionType.OrderDishesUI, new OrderDishedSolution());
            InputSolutionModule.Self.Set(SolutionType.MissionBoardUI, new MissionBoardUISolution());
            InputSolutionModule.Self.Set(SolutionType.CreationBoardUI, new CreationBoardUISolution());
            InputSolutionModule.Self.Set(SolutionType.MailUI, new MailUISolution());
            InputSolutionModule.Self.Set(SolutionType.UIGuide, new UIGuideSolution());
            InputSolutionModule.Self.Set(SolutionType.LevelSelect, new LevelSelectSolution());
            InputSolutionModule.Self.Set(SolutionType.PlayerAbilityUI, new PlayerAbilityUISolution());
            InputSolutionModule.Self.Set(SolutionType.GoBang, new GoBangSolution());
            InputSolutionModule.Self.Set(SolutionType.Swing, new SwingGameSolution());
            InputSolutionModule.Self.Set(SolutionType.ColorConfig, new ColorConfigSolution());
            // These solutions come from MiniGameNs, so they are named with their namespace.
            InputSolutionModule.Self.Set(SolutionType.BalloonGame, new MiniGameNs.BalloonGameInputSolution());		//气球小游戏
            InputSolutionModule.Self.Set(SolutionType.DancingGame, new MiniGameNs.DacingGameSolutions());	 //跳舞小游戏
            InputSolutionModule.Self.Set(SolutionType.SlotMachine, new MiniGameNs.SlotMachineInputSolution());	 //老虎机小游戏
            // Qualified with InputSolutionNs even though that namespace is already imported.
            InputSolutionModule.Self.Set(SolutionType.SnowBall, new InputSolutionNs.SnowBallSolution());   // 堆雪人game
            InputSolutionModule.Self.Set(SolutionType.CamCapture, new CamCaptureSolution());
        }
    }
}

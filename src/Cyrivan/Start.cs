using Cyrivan.AimSystemNs;
using Cyrivan.CameraSystemNs;
using Cyrivan.AppearNs;
using Cyrivan.BusNs;
using Cyrivan.DungeonModuleNs;
using Cyrivan.EffectNs;
using Cyrivan.FeatureNs;
using Cyrivan.GameResPointNs;
using Cyrivan.Festival;
using Cyrivan.GuildRanking;
using Cyrivan.HomeNs;
using Cyrivan.HotAreaNs;
using Cyrivan.HouseSystem;
using Cyrivan.InputSolutionNs;
using Cyrivan.ItemBoxNs;
using Cyrivan.ItemSystem;
using Cyrivan.IndicatorNs;
using Cyrivan.MailNs;
using Cyrivan.MapNs;
using Cyrivan.NminiGamesNs;
using Cyrivan.NotebookSystem;
using Cyrivan.ModuleNs;
using Cyrivan.PKSystemNs;
using Cyrivan.PortalNs;
using Cyrivan.ScenarioInfo;
using Cyrivan.ScenarioNs;
using Cyrivan.SpawnNs;
using Cyrivan.VoiceNs;
using Cyrivan.StoreNs;
using Cyrivan.ActorNs;
using Cyrivan.AudioNs;
using Cyrivan.CompoundSystem;
using Cyrivan.Conversations;
using Cyrivan.CreationFactory;
using Cyrivan.EG;
using Cyrivan.FavorSystemNs;
using Cyrivan.HoldNs;
using Cyrivan.ItemDropNs;
using Cyrivan.MG;
using Cyrivan.MiniGameNs;
using Cyrivan.Missions;
using Cyrivan.Newsstand;
using Cyrivan.NpcInstanceNs;
using Cyrivan.NpcRepositoryNs;
using Cyrivan.PlayerAbilityNs;
using Cyrivan.PlayerOperateNs;
using Cyrivan.WeatherNs;
using RensaTia;
using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// The object of the first scene that sets the game going: the singleton runner, the local
    /// database, then every module registered (require check and order), loaded and set up for a
    /// new game (the player's actor made).
    /// </summary>
    public class Start : MonoBehaviour
    {
        void Awake()
        {
            // The first scene's UI root, whose screens change before the frame's input is read.
            GameUtils.AddChild(gameObject, "Prefabs/UIRoot");
            SingletonRunner.Launch();
            gameObject.AddComponent<LoadLocalDb>();
            // The debug console, on the first scene's object as the scene holds it.
            gameObject.AddComponent<CCC_Cmd>();
            // The scene's Root/PlayerInput, where the input modules put InControl and the player's input.
            new GameObject("PlayerInput").transform.SetParent(new GameObject("Root").transform);
            ModuleMgr.Instance.Register(new IModule[]
            {
                new TimeManager(),
                new GameConfigModule(),
                new Ccc.GameMgr(),
                new ScenarioModule(),
                new HotAreaModule(),
                new FavorConfCreator(),
                new BusMgr(),
                new CCScriptAssistantMgr(),
                new PortalModule(),
                new HouseManager(),
                new InputSolutionModule(),
                new PlayerActionModule(),
                new StopWatchMgr(),
                new EffectMgr(),
                new ItemDataMgr(),
                new MachineMgr(),
                new HomePluginMgr(),
                new AutomataMgr(),
                new FarmModule(),
                new HomeModule(),
                new HomeUpgradeMgr(),
                new PMInfoMgr(),
                new GameResPointModule(),
                new WallModule(),
                new PlaceItemDataMgr(),
                new ItemBoxModule(),
                new StoreManagerV40(),
                new FeatureModule(),
                new IndicatorMgr(),
                new PK_BaseConfCreator(),
                new PK_MultiConfCreator(),
                new PK_DialogConfCreator(),
                new MailManager(),
                new Cyrivan.GreenBarNs.GreenBarModule(),
                new GuildRankingManager(),
                new MapModule(),
                new DungeonConfCreator(),
                new TimeGuardManager(),
                new SpawnModule(),
                new CameraManagerLoader(),
                new VoiceModule(),
                new CustomActorAppearArchiveModule(),
                new InteractBtnMgr(),
                new AimSystem(),
                new FestivalMgr(),
                new MiniGameMgr(),
                new CaiQuanMiniGameModule(),
                new NpcRelationModule(),
                new UIGuideModule(),
                new NotebookManager(),
                new ActorMgr(),
                new DTiggerModule(),
                new AudioModule(),
                new SleepModule(),
                new WeatherModule(),
                new Cyrivan.TreeNs.TreesManager(),
                new NpcRepository(),
                new NpcInstanceModule(),
                new MGMgr(),
                new EGMgr(),
                new Cyrivan.EngagementsNs.GameNs.EngagementGameManager(),
                new FavorManager(),
                new FavorInfluenceManager(),
                new ConversationManager(),
                new MissionManager(),
                new MissionProcessManager(),
                new OrderMissionManager(),
                new FollowNpcManager(),
                new AreaTriggerManager(),
                new BlueprintResearchManager(),
                new SceneItemManager(),
                new CreationFactoryManager(),
                new CompoundManager(),
                new ItemDropManager(),
                new HoldMgr(),
                new PasswordDoorMgr(),
                new NewsstandMgr(),
                new TrialRandomDungeonManager(),
                new DynamicItemMgr(),
                new VoxelDungeonManager(),
                new DynamicRoomSceneManager(),
                new PKSystem(),
                new SlotMachineCenter(),
                new Ccc.Story(),
                new Ccc.PlotModule(),
                new Player(),
                new PlayerOperateModule(),
                new PlayerAbilityModule(),
                new PlayerInputCreator(),
                new GuideTipsManager(),
            });
            ModuleMgr.Instance.Load();
            // The main scene's terrain hands the tree manager its trees as it loads, or none (null)
            // to keep those a save gave back; this build has no terrain, so it hands no trees.
            Module<ScenarioModule>.Self.EndLoadEventor += arg =>
            {
                if (arg.IsMain)
                    Module<Cyrivan.TreeNs.TreesManager>.Self.InitTrees(Module<Cyrivan.TreeNs.TreesManager>.Self.GetTreeCount() == 0 ? new Cyrivan.TreeNs.MyTreeInstance[0] : null);
            };
            Module<Ccc.GameMgr>.Self.NewGame();
            // Its state machine opens its first screen, the title; the new game begun above is
            // played in the main scene over it as the title's new game plays it.
            UISystemNs.UIStateMgr.Instance.StartUI();
            Module<Ccc.GameMgr>.Self.NewGameEnterGaming();
        }
    }
}

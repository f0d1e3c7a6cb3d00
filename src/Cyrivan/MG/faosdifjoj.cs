using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Cyrivan.ACT;
using Cyrivan.BuffNs;
using Cyrivan.ClashDetectNs;
using Cyrivan.ClashNs;
using Cyrivan.MG;
using Cyrivan.MailNs;
using Cyrivan.MapNs;
using Cyrivan.MessageSystem;
using Cyrivan.MiniGameNs;
using Cyrivan.Missions;
using Cyrivan.ModuleNs;
using Cyrivan.NminiGamesNs;
using Cyrivan.NminiGamesNs.Fishing;
using Cyrivan.NpcRepositoryNs;
using Cyrivan.OptionNs;
using Cyrivan.OverrideDunGenPackage;
using Cyrivan.PKSystemNs;
using Cyrivan.PlayerOperateNs;
using Cyrivan.PortalNs;
using Cyrivan.ProjectileNs;
using Cyrivan.RegionNs;
using Cyrivan.ScenarioInfo;
using Cyrivan.ScenarioNs;
using Cyrivan.ScreenMaskNs;
using Cyrivan.SkillNs;
using Cyrivan.TextFilterNs;
using Cyrivan.TreasureRevealerNs;
using Cyrivan.TreeNs;
using Cyrivan.UISystemNs;
using Cyrivan.UISystemNs.MainMenu;
using Cyrivan.UISystemNs.UIBase.KeyHint;
using Cyrivan.WeatherNs;
using MiraFen;
using RensaTia;
using Pathfinding;
using Pathfinding.RVO;
using Pathfinding.Util;
using Pathfinding.Voxels;
using Poly2Tri;
using Redmine.Net.Api;
namespace Cyrivan.MG
{
	/// <summary>
	/// Members are numbered in the order of the relationship, from 0 to 2.
	/// </summary>
	public enum MGState
	{
		Single = 0,
		Propose = 1,
		Marriage = 2,
	}
}
namespace Cyrivan.MailNs
{
	public enum MailType
	{
		Common = 0,
		Gift = 1,
		Mission = 2,
		Newspaper = 3,
		Notification = 4,
		LearnCreation = 5,
		DateMessage = 6,
	}
}
namespace Cyrivan.MapNs
{
	public interface IMap
	{
		string GetScenarioName();

		Vector3 GetPos();

		MapIcon GetIcon();

		float GetRadius();

		string GetHoverInfo();

		string GetDisplayInfo();

		float GetDisplayInfoEnableFactor();
	}
	public enum MapIcon
	{
		TrunkTalk = 0,
		TrunkGetable = 1,
		TrunkAccomplish = 2,
		BranchTalk = 3,
		BranchGetable = 4,
		BranchAccomplish = 5,
		MISSIONGUIDE = 6,
		MONSTER = 7,
		NPC = 8,
		PARTNER = 9,
		FOLLOW = 10,
		MARKGUIDE = 11,
		MARKICON = 12,
		PLAYER = 13,
		MISSIONAREA = 14,
		WEAPON = 15,
		CLOTH = 16,
		FOOD = 17,
		COMPANY = 18,
		TAVERN = 19,
		BUSSTATION = 20,
		TRANSFERPOINT = 21,
		FARM = 22,
		FURNITURE = 23,
		GUILD = 24,
		WORKERSTORE = 25,
		BridgeStep1 = 26,
		BridgeStep2 = 27,
		Bridge = 28,
		TextOnly = 29,
		Play = 30,
		Date = 31,
		dataico_crab = 32,
		dataico_danace = 33,
		dataico_darts = 34,
		dataico_eat = 35,
		dataico_painting = 36,
		dataico_shell = 37,
		dataico_shopping = 38,
		dataico_swing = 39,
		dataico_tree = 40,
		DateArea = 41,
		dataico_seesaw = 42,
		Pharmacy = 43,
		FlowerStore = 44,
		SecretShop = 45,
		CakeStore = 46,
		Elevator = 47,
		Elevator_Bad = 48,
		/// <summary>
		/// The five MapOcclusion icons are consecutive (49 to 53), so an occlusion level n maps to
		/// MapOcclusion1 + (n - 1).
		/// </summary>
		MapOcclusion1 = 49,
		MapOcclusion2 = 50,
		MapOcclusion3 = 51,
		MapOcclusion4 = 52,
		MapOcclusion5 = 53,
		dataico_star = 54,
		/// <summary>
		/// MAX is 55, one past the last icon, and equals the number of members, so it can size
		/// arrays indexed by icon. Add new icons before it and move it up by one.
		/// </summary>
		MAX = 55,
	}
}
namespace Cyrivan.MiniGameNs
{
	public enum QTECode
	{
		W = 0,
		S = 1,
		A = 2,
		D = 3,
		Up = 4,
		Down = 5,
		Left = 6,
		Right = 7,
	}
}
namespace Cyrivan.Missions
{
	public enum FlagType
	{
		ScenItem = 0,
		Npc = 1,
	}
	public enum GiftResultType
	{
		Dawn,
	}
	public enum GuideTipsCategory
	{
		BasicOperation = 0,
		Max = 1,
	}
	public enum GuideTipsType
	{
		Normal = 0,
		Move = 1,
		Jump = 2,
		Rush = 3,
		OpenMap = 4,
		OpenBag = 5,
		OpenTask = 6,
		StartScan = 7,
		PutBlueprint = 8,
		OperateWorkbench = 9,
		DelayRemove = 10,
		PickItem = 11,
		AttackRoll = 12,
		CutBackItem = 13,
		LongPressCutDig = 14,
		DungeonTravel = 15,
		Max = 16,
	}
	public enum InteractType
	{
		Enter = 0,
		Exit = 1,
	}
	public enum MissionEndResult
	{
		/// <summary>
		/// AnyResult is -1 so that it stays outside the 0-based range of real outcomes.
		/// </summary>
		AnyResult = -1,
		/// <summary>
		/// Failed takes the value 0 because it follows AnyResult = -1; Accomplished is 1 and GiveUp
		/// is 2.
		/// </summary>
		Failed,
		Accomplished,
		GiveUp,
	}
	public enum MissionGroupType
	{
		Normal = -1,
		/// <summary>
		/// CommercialOrder follows Normal = -1 and so takes the value 0, while TownOrder is set to
		/// 1 explicitly. Every member therefore has a distinct value.
		/// </summary>
		CommercialOrder,
		TownOrder = 1,
		/// <summary>
		/// Max is set to 999 rather than to one past the last member, so it must not be used as an
		/// array length or a loop bound.
		/// </summary>
		Max = 999,
	}
	public enum MissionIconType
	{
		MainReceive = 0,
		SideReceive = 1,
		MainRunning = 2,
		SideRunning = 3,
		MainSubmit = 4,
		SideSubmit = 5,
		Max = 6,
	}
	public enum MissionState
	{
		None = 0,
		Active = 1,
		Running = 2,
		Accomplished = 3,
		Failed = 4,
		Closed = 5,
		GiveUp = 6,
		/// <summary>
		/// Max is 999, not a count of states, so it must not be used to size arrays or to iterate
		/// over states.
		/// </summary>
		Max = 999,
	}
	public enum MissionTargetState
	{
		/// <summary>
		/// Failed is -1, so Running = 0 is the default value of an unset field of this type.
		/// </summary>
		Failed = -1,
		Running = 0,
		Accomplished = 1,
		/// <summary>
		/// Max is 2, which counts only Running and Accomplished because Failed is -1. An array
		/// indexed by state holds no slot for Failed.
		/// </summary>
		Max = 2,
	}
	public enum MissionTargetType
	{
		Normal = 0,
		GetItem = 1,
		FindNPC = 2,
		KillMonster = 3,
		ChangeScene = 4,
		Counter = 5,
		Max = 6,
	}
	public enum MissionTimeLimitMode
	{
		None = 0,
		YearMonthDay = 1,
		LeftDayHourMinute = 2,
		BeforeThisWeekMonthDay = 3,
		BeforeWakeUpYearMonthDay = 4,
		AfterDayBeforeWakeUp = 5,
		AfterDayBeforeSleep = 6,
		SameAsDeleverLimit = 7,
	}
	public enum NpcAreaTriggerType
	{
		EnterStartMove = 0,
		ExitStopMove = 1,
		ExitStopPlayer = 2,
	}
	public enum OrderMissionState
	{
		InDeliver = 0,
		DeliverOver = 1,
		Running = 2,
		Submit = 3,
	}
	public enum TempRuleType
	{
		GiftResult,
	}
}
namespace Cyrivan.NminiGamesNs
{
	/// <summary>
	/// Max is the number of animal kinds, so it can size arrays indexed by type.
	/// </summary>
	public enum AninmalType
	{
		Cow = 0,
		Smal_Cow = 1,
		Horse = 2,
		Sheep = 3,
		Max = 4,
	}
	/// <summary>
	/// These are Unity-serialized inspector fields; renaming one drops the value already saved in
	/// scenes or prefabs. The Chinese header labels read as follows: number caught so far, score
	/// per animal, catch effect, effect scale.
	/// </summary>
	[Serializable]
	public struct CatchStatInfo
	{
		[SerializeField]
		public AninmalType type;
		[SerializeField]
		[Header("当前抓住多少只")]
		public int curCatchedNumber;
		[SerializeField]
		[Header("每只分数")]
		public int unitScore;
		[SerializeField]
		[Header("被抓特效")]
		public ParticleSystem effect;
		[SerializeField]
		[Header("特效缩放")]
		public float sclae;
	}
	/// <summary>
	/// This is Unity-serialized. The labels read: number of times, and speed-change curves.
	/// </summary>
	[Serializable]
	public struct DifficultyAdjust
	{
		[SerializeField]
		[Header("次数")]
		public int times;
		[SerializeField]
		[Header("变速曲线")]
		public AnimationCurve[] speed;
	}
	public enum EEventType
	{
		MiniGameOver = 0,
		MiniGameAnimExit = 1,
		MiniGameAnimEnter = 2,
		MiniGameAnimUpdate = 3,
		DartsGameOver = 4,
		CatchCowEnter = 5,
		Max = 6,
	}
	public enum EareaMul
	{
		Bull = 0,
		Area30 = 1,
		Single = 2,
		Double = 3,
		Triple = 4,
		Miss = 5,
	}
	public enum EcatchCowSprite
	{
		big_horse = 0,
		big_sheep = 1,
		big_cow = 2,
		middle_horse = 3,
		small_horse = 4,
		small_sheep = 5,
		small_cow = 6,
		Max = 7,
	}
	public enum EresultType
	{
		Failure = 0,
		Succeed = 1,
		Continue = 2,
		OutLimit = 3,
		Max = 4,
	}
	public interface IMiniGame
	{
		event Action OnMiniGameEnd;

		void Enter();

		void Exit();
	}
	/// <summary>
	/// Serialize and Deserialize must read and write the same fields in the same order. Otherwise
	/// later data in the shared stream is misread.
	/// </summary>
	public interface IMiniGameSave
	{
		void Serialize(BinaryWriter w);

		void Deserialize(BinaryReader r);

		bool IsFristEnterGame();

		/// <summary>
		/// objs defaults to null, so implementations must accept a null argument.
		/// </summary>
		void PushData(object[] objs = null);
	}
	public interface IdartRule
	{
		float goalScore { get; }

		float singleRoundTimes { get; }

		float totalRoundTimes { get; }

		float boardRadius { get; }

		DartResult CurResult { get; }

		bool InRoundTimes();

		void StatLastScore();

		float GoalScore(Vector3 postion, out EareaMul EaMul);

		void CalRoundScore(float curGetScore);

		void ContinueScore();
	}
	public enum MiniGameState
	{
		None = 0,
		Ready = 1,
		Playing = 2,
		End = 3,
	}
	public enum MiniGameType
	{
		Fishing = 0,
		Darts = 1,
		CaiQuan = 2,
		Max = 3,
	}
	/// <summary>
	/// This is Unity-serialized. The labels read: resource info, track distance, drag speed, and
	/// spawn angle.
	/// </summary>
	[Serializable]
	public struct TrackInfo
	{
		[SerializeField]
		[Header("资源信息")]
		public List<ResInfo> resInfos;
		[SerializeField]
		[Header("跑道距离")]
		public float RunDistance;
		[SerializeField]
		[Header("拖拽速度")]
		public float pullSpeed;
		/// <summary>
		/// The inspector clamps Angle to the range 0 to 60 degrees. Code that writes the field is
		/// not clamped.
		/// </summary>
		[SerializeField]
		[Header("生成角度")]
		[Range(0f, 60f)]
		public float Angle;
	}
	/// <summary>
	/// This is Unity-serialized. The labels read: move speed, animation speed, and move range.
	/// </summary>
	[Serializable]
	public struct attribAnimal
	{
		[SerializeField]
		public AninmalType Type;
		[SerializeField]
		public Sprite sprite;
		[SerializeField]
		[Header("移动速度")]
		public float RunBaseSpeed;
		[SerializeField]
		[Header("动作速度")]
		public float AnimSpeed;
		[SerializeField]
		[Header("移动范围")]
		public float minRadius;
	}
}
namespace Cyrivan.NminiGamesNs.Fishing
{
	public enum EtutorialType
	{
		leftClik = 0,
		keepMove = 1,
		attentionRight = 2,
		leftDrag = 3,
		Max = 4,
	}
	public enum FishMoveState
	{
		Wait = 0,
		Move = 1,
		Dash = 2,
	}
	internal interface IFishingAim
	{
		float MaxRadius
		{
			get;
			set;
		}

		float Radius
		{
			get;
			set;
		}

		Vector3 Pos
		{
			get;
			set;
		}

		GameObject Obj { get; }

		void SetScale(float value);

		void SetTargetChange(bool isIn);
	}
	public interface IFishingMan
	{
		Vector3 Pos { get; }

		void ShowFish(Fish_t fish);

		void FishingFailed(bool lost);

		void SetAngle(float angle);

		void DoFishPull();

		void EndFishPull();

		void EnterFishing();

		void ExitFishing();
	}
}
namespace Cyrivan.NpcRepositoryNs
{
	/// <summary>
	/// This is a bit-flag set: each member has its own bit, so several interactions can be combined
	/// with | and tested with &amp;. Empty (0) means no interaction is set. A new member needs the
	/// next free power of two, 0x200000.
	/// </summary>
	[Flags]
	public enum InteractType
	{
		/// <summary>
		/// Empty is 0, so a test with HasFlag(Empty) always returns true. Check for it with ==
		/// instead.
		/// </summary>
		Empty = 0x0,
		Talk = 0x1,
		GiveGift = 0x2,
		PK = 0x4,
		Engagement = 0x8,
		Mora = 0x10,
		Marry = 0x20,
		Gobang = 0x40,
		SynthesisUpgrade = 0x80,
		Research = 0x100,
		EngagementStart = 0x200,
		EngagementEnd = 0x400,
		Play = 0x800,
		PlayStart = 0x1000,
		PlayEnd = 0x2000,
		Confession = 0x4000,
		Marriage = 0x8000,
		CaiQuan = 0x10000,
		SnowBallFight = 0x20000,
		BreakUp = 0x40000,
		Fetch = 0x80000,
		ResetAbility = 0x100000,
	}
}
namespace Cyrivan.OptionNs
{
	public enum DataType
	{
		None = 0,
		Int = 1,
		Float = 2,
		Bool = 3,
		String = 4,
		IntVec2 = 5,
		Vec2 = 6,
	}
}
namespace Cyrivan.OverrideDunGenPackage
{
	public interface IOverideDunGen_Callbacker
	{
		void OnGenerateBegin(OverrideDunGenContext context);

		void OnGenerateUpdate(OverrideDunGenContext context, string message, object[] content);

		void OnGenerateFinished(OverrideDunGenContext context, bool isCompleted);
	}
	public interface IOverideDunGen_LimitRule
	{
		void Init(OverrideDunGen dunGen);

		bool Execute(OverrideDunGenContext context, OverrideDunGen_Room currentRoom, OverrideDunGen_Room nextRoom);
	}
}
namespace Cyrivan.PKSystemNs
{
	public enum PKFinishTypeEnum
	{
		None = 0,
		Victory = 1,
		Fail = 2,
		TimeOut = 3,
		Teminate = 4,
		Draw = 5,
	}
}
namespace Cyrivan.PlayerOperateNs
{
	public enum OperateType
	{
		Attack = 0,
		VoxelDrill = 1,
		Gather = 2,
		FastRun = 3,
		Roll = 4,
		ChopTree = 5,
		KickTree = 6,
		Quarrying = 7,
		Farm_Assart = 8,
		Farm_Water = 9,
		Farm_Harvest = 10,
		Compound = 11,
		Fight = 12,
		Dance = 13,
		Fishing = 14,
		Dart = 15,
		PK = 16,
		CaiQuan = 17,
		CatchCow = 18,
		BalloonGame = 19,
		Max = 20,
	}
}
namespace Cyrivan.PortalNs
{
	public interface IPortal
	{
		int GetPortalId();

		string GetLimitText();

		void SetLimitText(string text);
	}
}
namespace Cyrivan.ProjectileNs
{
	public interface IShootable
	{
		Vector3 GetHitPos();
	}
	public interface IShooter
	{
		Vector3 GetPos();

		Vector3 GetDefaultDir();
	}
	public enum ProjectileType
	{
		/// <summary>
		/// Trajectory takes the value 0 implicitly, so AutoTrace = 1 and Max = 2 give a count of
		/// two types.
		/// </summary>
		Trajectory,
		AutoTrace = 1,
		Max = 2,
	}
}
namespace Cyrivan.ScenarioInfo
{
	public enum PathType
	{
		Once = 0,
		Pingpong = 1,
		Loop = 2,
		Reverse = 3,
	}
}
namespace Cyrivan.ScreenMaskNs
{
	public enum FadeState
	{
		WaitFadeIn = 0,
		FadeIn = 1,
		FadeKeep = 2,
		WaitFadeOut = 3,
		FadeOut = 4,
		Max = 5,
	}
	public interface IFadeMaskHandler
	{
		void SetInfo(string tips, int curveIndex);

		void UpdateMaskAlpha(float alpha);
	}
}
namespace Cyrivan.SkillNs
{
	public enum DmgResult
	{
		None = 0,
		Success = 1,
		Failed = 2,
	}
	public interface ISkillCastable : ISkillable
	{
		bool IsFriend(ISkillReceivable receiver);

		void AddComboHit();

		Clasher GetClashClasher();

		IShooter GetShooter();

		void SetRegion(Region region);

		Vector3 InverseTransformPoint(Vector3 pos);

		Vector3 TransformDirection(Vector3 dir);

		Transform GetAttachTarget(string boneName);

		void Damaged(ISkillReceivable[] receivers);

		void ActivateClashDetector(bool value);

		Transform GetTransform();
	}
	public interface ISkillEffect
	{
		object Create(int id);

		void Dispose(object effect);
	}
	public interface ISkillReceivable : ISkillable
	{
		Sufferer GetClashSufferer();

		void ApplyHpChange(ISkillCastable caster, HpChange hpChange, HitResult hitInfo);

		void ApplyBuff(ISkillCastable caster, BuffItem buffItem);

		IShootable GetShootable();

		ClashTarget GetClashTarget();

		int GetFactionId();

		void ForcedMove(Vector3 initVelocity, string animation, float minTime);

		int GetMatId();

		/// <summary>
		/// para defaults to null, so implementations must accept a call made without parameters.
		/// </summary>
		void TryDoAction(ACType type, ACTPara para = null);
	}
	public interface ISkillable
	{
		ISkillEffect GetEffectPlayer();

		void PlayeAnimation(string animationName);

		void StopAnimation(string animationName);

		Vector3 GetPos();

		bool IsValide();
	}
	public enum SkillModType
	{
		ExSpecial = 0,
		ExDamage = 1,
		Max = 2,
	}
}
namespace Cyrivan.TextFilterNs
{
	public enum Filter
	{
		Player = 0,
		Actor = 1,
		Home = 2,
		Max = 3,
	}
}
namespace Cyrivan.TreasureRevealerNs
{
	public interface ITreasureRevealerUI
	{
		Action<TreasureRevealer.ItemMetaData> OnGetTargetCB { get; set; }

		void OnAim(List<TreasureRevealer.ItemMetaData> target);
	}
	public enum LightPointType
	{
		Treasure = 0,
		PortalEnter = 1,
		Max = 2,
	}
	public struct TargetItemInfo
	{
		public float Distance;

		public string Name;
	}
}
namespace Cyrivan.TreeNs
{
	public interface ITreeProxy
	{
		void SetTreeIndex(int index);
	}
	public interface ITreeRenderer
	{
		void BeginUpdateToTreeRender();

		void UpdateTreeInstance(int index);

		void EndUpdateTreeInstance();
	}
}
namespace Cyrivan.UISystemNs
{
	public enum Anchor
	{
		None = 0,
		LeftTop = 1,
		LeftCenter = 2,
		LeftBottom = 3,
		MiddleTop = 4,
		MiddleCenter = 5,
		MiddleBottom = 6,
		RightTop = 7,
		RightCenter = 8,
		RightBottom = 9,
	}
	public enum DialogChoiceIconType
	{
		DateActionValue = 0,
	}
	/// <summary>
	/// The values are stored by position, so reordering the members changes the meaning of saved
	/// data.
	/// </summary>
	[Serializable]
	public enum HomeMenu
	{
		SynthesisUpGrade,
		HomeUpGrade,
		CreationFactoryUpGrade,
	}
	public interface IColorConfig
	{
		void SetColor(Color color);

		void SetName(string name);

		Color GetColor();

		string GetName();

		GameObject GetModel();

		Vector3 GetPreviewScale();
	}
	public interface ICommonUI
	{
		bool focusUiTotalEnable { get; }

		bool focusUiBubbleEnable { get; }

		bool focusUiHitNumEnable { get; }

		bool miniMapEnable { get; }

		bool tipsEnable { get; }

		bool missionSpecialitemEnable { get; }

		bool playerGuideEnable { get; }

		bool engagementUIEnable { get; }

		bool dungeonUIEnable { get; }

		bool vpBarEnable { get; }
	}
	public interface ICustom3DUIIcon
	{
		List<Sprite> GetIcons();

		Transform GetTrans();

		Vector3 GetPos();
	}
	public interface IMainMenuUI
	{
		bool CanEsc { get; }

		bool CanChangePage { get; }

		void EscProcess();

		void ChangePageProcess(Action ChangePage);
	}
	public interface IMapDetail
	{
		bool Enable { get; }

		string GetDetail();
	}
	public enum IconLayer
	{
		Normal = 0,
		Mission = 1,
		MapBase = 2,
		MapOcclusion = 3,
	}
	public enum PrizeInvalidType
	{
		Dislike = 0,
		LessThanMin = 1,
	}
	[Serializable]
	public struct RoomSpritePair
	{
		public string roomName;
		public Sprite roomSprite;
	}
	public enum TextConfig
	{
		/// <summary>
		/// The values are powers of two (1, 2, 4), which allows them to be combined as bits. The
		/// type has no [Flags] attribute, however, and no member has the value 0.
		/// </summary>
		Text = 1,
		Note = 2,
		Letter = 4,
	}
}
namespace Cyrivan.UISystemNs.MainMenu
{
	/// <summary>
	/// max equals the number of pages, so it can size arrays indexed by page.
	/// </summary>
	public enum MainMenuPage
	{
		Package = 0,
		ActorInfo = 1,
		Synthesis = 2,
		Mission = 3,
		Likeability = 4,
		Map = 5,
		Calendar = 6,
		max = 7,
	}
}
namespace Cyrivan.UISystemNs.UIBase.KeyHint
{
	public enum InputType
	{
		PS4 = 0,
		XBOX = 1,
		PC = 2,
	}
}
namespace Cyrivan.WeatherNs
{
	public enum WeatherState
	{
		Sunny = 0,
		Cloudy = 1,
		RainDay = 2,
		Overcast = 3,
		SnowDay = 4,
		HeavySnowDay = 5,
	}
}
namespace MiraFen
{
	public enum ETriggerStep
	{
		EventListenning = 0,
		Comparing = 1,
		ActionRunning = 2,
		Finished = 3,
		Max = 4,
	}
	/// <summary>
	/// Restore must read exactly what Store wrote, in the same order, because the reader is
	/// positioned by the bytes consumed.
	/// </summary>
	public interface Storeable
	{
		void Store(BinaryWriter w);

		void Restore(BinaryReader r);
	}
	public enum TickResult
	{
		Running = 0,
		Finished = 1,
		Max = 2,
	}
}
namespace RensaTia
{
	public enum BookItemType
	{
		GuideBook = 0,
	}
	public enum CPartOperation
	{
		None = 0,
		Set = 1,
		Replace_GetBack = 2,
		GetBack = 3,
		Show = 4,
	}
	public enum CPartState
	{
		Empty = 0,
		Broken = 1,
		Set = 2,
		Preview = 3,
	}
	public interface CarrierInterface
	{
		Transform CarryPoint();
	}
	public enum CreationFinishType
	{
		Pickup = 0,
		Publish = 1,
	}
	public struct CreationStateDesc
	{
		public int name;
		public string path;
		public List<int> partNameList;
		public List<string> materialList;
		public List<bool> stateList;
	}
	public enum FadeEvent
	{
		/// <summary>
		/// None is -1, so FadeInBegin (0) is the default value of an unset field, not None.
		/// </summary>
		None = -1,
		FadeInBegin = 0,
		FadeInEnd = 1,
		FadeOutBegin = 2,
		FadeOutEnd = 3,
	}
	public enum HoverInfoType
	{
		Text = 0,
		Mission = 1,
	}
	public enum SceneItemType
	{
		Normal = 0,
		Gate = 1,
		Rubbish = 2,
		SynthesisMachine = 3,
		TreeItem = 4,
		MailBox = 5,
		BookItem = 6,
		MissionBoard = 7,
		/// <summary>
		/// The value 8 stays reserved under _Deleted so that the values after it are not shifted.
		/// Values stored with the old numbers keep their meaning.
		/// </summary>
		_Deleted = 8,
		Store = 9,
		BrokenStuff = 10,
		Creation = 11,
		CreationBoard = 12,
		TransferTarget = 13,
		RepairedBridge = 14,
		BridgeHead = 15,
		BridgeBody = 16,
		BusStopMark = 17,
		BusStop = 18,
		SimpleInteract = 19,
		VoxelDungeonReset = 20,
		StreetlampMark = 21,
		Streetlamp = 22,
		TimeLimitEntrance = 23,
		/// <summary>
		/// Max equals the number of members, because the values run from 0 to 23 without a gap.
		/// </summary>
		Max = 24,
	}
}
namespace Pathfinding
{
	public enum ColliderType
	{
		/// <summary>
		/// Sphere is 0 implicitly and is the default value of an unset field.
		/// </summary>
		Sphere,
		Capsule = 1,
		Ray = 2,
	}
	public enum GraphDebugMode
	{
		/// <summary>
		/// Areas is 0 implicitly, which keeps the sequence to Tags = 6 contiguous.
		/// </summary>
		Areas,
		G = 1,
		H = 2,
		F = 3,
		Penalty = 4,
		Connections = 5,
		Tags = 6,
	}
	public delegate void GraphNodeDelegate(GraphNode node);
	public delegate bool GraphNodeDelegateCancelable(GraphNode node);
	public enum GraphUpdateThreading
	{
		UnityThread = 0,
		SeparateThread = 1,
		SeparateAndUnityInit = 2,
	}
	public enum Heuristic
	{
		/// <summary>
		/// Manhattan is 0 implicitly and is the default value of an unset field.
		/// </summary>
		Manhattan,
		DiagonalManhattan = 1,
		Euclidean = 2,
		None = 3,
	}
	public enum HeuristicOptimizationMode
	{
		None,
		Random = 1,
		RandomSpreadOut = 2,
		Custom = 3,
	}
	public interface INavmesh
	{
		void GetNodes(GraphNodeDelegateCancelable del);
	}
	public interface IPathModifier
	{
		/// <summary>
		/// Order decides the sequence in which modifiers are applied to a path.
		/// </summary>
		int Order { get; }

		void Apply(Path p);

		void PreProcess(Path p);
	}
	public interface IRaycastableGraph
	{
		bool Linecast(Vector3 start, Vector3 end);

		bool Linecast(Vector3 start, Vector3 end, GraphNode hint);

		bool Linecast(Vector3 start, Vector3 end, GraphNode hint, out GraphHitInfo hit);

		/// <summary>
		/// This overload also fills trace with the nodes that were passed when a list is given.
		/// </summary>
		bool Linecast(Vector3 start, Vector3 end, GraphNode hint, out GraphHitInfo hit, List<GraphNode> trace);
	}
	public interface IUpdatableGraph
	{
		void UpdateArea(GraphUpdateObject o);

		void UpdateAreaInit(GraphUpdateObject o);

		GraphUpdateThreading CanUpdateAsync(GraphUpdateObject o);
	}
	public enum NumNeighbours
	{
		Four = 0,
		Eight = 1,
		Six = 2,
	}
	public delegate void OnGraphDelegate(NavGraph graph);
	public delegate void OnPathDelegate(Path p);
	public delegate void OnScanDelegate(AstarPath script);
	public delegate void OnScanStatus(Progress progress);
	public enum PathCompleteState
	{
		NotCalculated = 0,
		Error = 1,
		Complete = 2,
		Partial = 3,
	}
	public enum PathLog
	{
		None = 0,
		Normal = 1,
		Heavy = 2,
		InGame = 3,
		OnlyErrors = 4,
	}
	public enum PathState
	{
		Created = 0,
		PathQueue = 1,
		Processing = 2,
		ReturnQueue = 3,
		Returned = 4,
	}
	public enum RayDirection
	{
		Up = 0,
		Down = 1,
		Both = 2,
	}
}
namespace Pathfinding.RVO
{
	/// <summary>
	/// This is a line given as a point and a direction.
	/// </summary>
	public struct Line
	{
		public Vector2 point;

		public Vector2 dir;
	}
}
namespace Pathfinding.Util
{
	public interface IAstarPooledObject
	{
		void OnEnterPool();
	}
}
namespace Pathfinding.Voxels
{
	/// <summary>
	/// nverts gives the vertex count. verts and rverts hold the packed per-vertex data, so their
	/// lengths follow nverts.
	/// </summary>
	public struct VoxelContour
	{
		public int nverts;

		public int[] verts;

		public int[] rverts;

		public int reg;

		public int area;
	}
	public struct VoxelMesh
	{
		/// <summary>
		/// tris holds indices into verts, three per triangle, so its length is a multiple of 3.
		/// </summary>
		public Int3[] verts;

		public int[] tris;
	}
}
namespace Poly2Tri
{
	public enum Orientation
	{
		/// <summary>
		/// CW is 0, so an unset orientation reads as clockwise rather than as Collinear.
		/// </summary>
		CW,
		CCW = 1,
		Collinear = 2,
	}
	public enum TriangulationAlgorithm
	{
		DTSweep,
	}
	public enum TriangulationMode
	{
		/// <summary>
		/// Unconstrained is 0 implicitly and is the default mode.
		/// </summary>
		Unconstrained,
		Constrained = 1,
		Polygon = 2,
	}
}
namespace Redmine.Net.Api
{
	public enum MimeFormat
	{
		Xml = 0,
	}
}

/*
 * Runs one game character. Hp, cp and vp live in a three-slot array that is clamped against the
 * attribute maxima, and a death check each Update turns a zero hp into the death sequence. Skills,
 * actions, buffs and IK are ticked from Update in a fixed order. An optional behavior tree is
 * started, paused or stopped by reference-counted claims. Commands are queued and, for actors
 * other than the player, drained by a coroutine; position, level, values, faction and the AI queue
 * are saved and loaded in one fixed binary order. Visibility and colliders are AND-combinations of
 * lockers that are re-applied only when their result flips, and Init must supply attributes, level
 * and buffs before the first Update.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Cyrivan.ProjectileNs;
using Cyrivan.ActorAction;
using Cyrivan.SkillNs;
using Cyrivan.ClashNs;
using Cyrivan.AttrNs;
using Cyrivan.BuffNs;
using Cyrivan.ACT;
using Cyrivan.DoodadNs;
using Cyrivan.ClashDetectNs;
using Cyrivan.TipsNs;
using Cyrivan.BusNs;
using Cyrivan.RegionNs;
using Cyrivan.Astar;
using Cyrivan.GoalAction;
using BehaviorDesigner.Runtime;
using Cyrivan.Missions;
using Cyrivan.EquipmentNs;
using Cyrivan.LevelNs;
using Cyrivan.MessageSystem;
using Cyrivan.IndicatorNs;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using WhiteCat.Tween;

namespace Cyrivan.ActorNs
{
	/// <summary>
	/// Most interface members are implemented explicitly, so the skill, buff, indicator, motor and
	/// scenario systems reach them only through the interface type; a few, such as GetClashSufferer
	/// and TryDoAction, also have public forms used directly by other code.
	/// </summary>
	public class Actor : MonoBehaviour, ModifiableObject<AttrData>.IObserver<AttrData>, IMotorObserver, IMotorHandler, BuffNs.IObserver, BuffNs.ISubject, IShootable, ISkillable, ISkillCastable, ISkillReceivable, SkillRunner.IObsever, IPassenger, IFactionProvider, IClashObserver, ISleeper, IPosAnimationer, IIndicator, ScenarioNs.IScenarioObject
	{
		/// <summary>
		/// Indexes attrValues and the save loop: Hp, Cp and Vp map to slots 0, 1 and 2, and Max is
		/// the count, so every loop up to (int)EType.Max visits exactly these three values.
		/// </summary>
		public enum EType
		{
			Hp,
			Cp,
			Vp,
			Max
		}

		/// <summary>
		/// Argument of VisileEventor; it carries only the actor whose combined visibility result
		/// has just flipped.
		/// </summary>
		public class VisileChange
		{
			public Actor actor;
		}

		/// <summary>
		/// Row key into the constant-attribute factory, combined with the current level in
		/// SetAttrRow whenever the level changes or a save is loaded.
		/// </summary>
		private int mConstAttrId;

		private bool mAlive;

		private Attr mAttribute;

		private Buff mBuff;

		/// <summary>
		/// Multiplier that HpChange applies only to negative changes; heals are never scaled. At
		/// 0.5 a change of -80 removes 40 hp.
		/// </summary>
		private float beAttackDmgRatio = 1.0f;

		private Level mLevel;

		[SerializeField]
		private Transform shootHitPos;

		[SerializeField]
		private Tweener dmgMatEffct;

		/// <summary>
		/// Found lazily under dmgMatEffct on the first hit and then reused, so the colour tweens
		/// are bound to it only once.
		/// </summary>
		private SkinnedMeshRenderer dmgRenderer;

		[SerializeField]
		private string sceneName;

		/// <summary>
		/// Cooldown restarted when a hit breaks the current skill; CastSkill refuses every cast
		/// while its curTime is above zero, and Update advances it by deltaTime each frame.
		/// </summary>
		private TimeCd mFreeze = new TimeCd(0.5f);

		/// <summary>
		/// Delayed revival that OnDeath schedules for actors tagged npc; OnDestroy cancels it.
		/// </summary>
		private TaskRunner.TaskObj reviveRunner;
		/// <summary>
		/// Delayed start of the Death animation; Revive cancels it, so a revival within 0.1 s of
		/// dying does not play Death afterwards.
		/// </summary>
		private TaskRunner.TaskObj deathRunner;

		/// <summary>
		/// Last skill caster that changed hp; it is reported as the killer in kill events and gives
		/// DeathForceMove its push direction.
		/// </summary>
		private ISkillCastable mLastCaster;

		/// <summary>
		/// Receivers of this actor's last damaging skill, set through ISkillCastable.Damaged.
		/// </summary>
		private ISkillReceivable[] lastReceivers;

		private const int LevelUpAudioId = 5;

		private bool motionSoundEnable;

		/// <summary>
		/// Visibility locker added while the scenario is inactive and removed on reactivation;
		/// keeping the instance lets removal target the same object and makes repeated deactivation
		/// add only one.
		/// </summary>
		private BoolFalse hideModel;

		/// <summary>
		/// Gravity effector held while the scenario is inactive, kept so the same instance can be
		/// removed on reactivation.
		/// </summary>
		private TurnOffGravity sceneActiveLocker;

		/// <summary>
		/// Collider locker held while the scenario is inactive; like hideModel, at most one is
		/// added at a time.
		/// </summary>
		private BoolFalse colliderLocker;

		[SerializeField]
		private float walkSpeed = 3.2f;

		[SerializeField]
		private float runSpeed = 7.2f;

		[SerializeField]
		private float fastRunSpeed = 16f;

		/// <summary>
		/// Scales the base walk, run and fast-run speeds before GetSpeedLimit caps them.
		/// </summary>
		private float speedFactor = 1f;

		/// <summary>
		/// Defaults skills.
		/// </summary>
		private int[] defaultSkillIds;
		/// <summary>
		/// weapon skills.
		/// </summary>
		private int[] weaponSkillIds;

		[NonSerialized]
		public float deadDestroyTime = 10f;

		public bool deathForceMove = true;

		[NonSerialized]
		public float dmgEffectRotia = 1f;

		[NonSerialized]
		public float clearHatredDis = 15f;

		[SerializeField]
		private bool haveAnim = true;

		private ACTMgr mActMgr;

		[SerializeField]
		private bool canInteract = true;

		/// <summary>
		/// AND of every added collider locker; HasCollider is its Result, and the
		/// CharacterController's enabled flag is rewritten only when that Result changes.
		/// </summary>
		private BoolLogic colliderLockers = new BoolLogicAnd();

		/// <summary>
		/// AND of every added visibility value; Visible is its Result, and renderers, mounts and
		/// listeners are updated only when it flips.
		/// </summary>
		private BoolLogic visible = new BoolLogicAnd();

		/// <summary>
		/// Blend weight for GetSpeedLimit that starts at 0: at 0 the cap is motor.maxSpeed and at 1
		/// it is 0.8.
		/// </summary>
		private float speedLimitFactor;

		/// <summary>
		/// Save-format numbers for the AI block. SerializeAi always writes Version_Behavior_Cur,
		/// while DeserializeAi reads goals only from 1 on and items only from 2 on, so older saves
		/// still load.
		/// </summary>
		private const int Version_Behavior_1 = 0;

		private const int Version_Behavior_2 = 1;

		private const int Version_Behavior_3 = 2;

		private const int Version_Behavior_Cur = 2;

		/// <summary>
		/// Shared claim tokens. ClaimStop and ClaimPause compare by reference, so each static
		/// object acts as one named claim that an actor holds at most once.
		/// </summary>
		private static object s_ReturnHome = new object();

		private static object s_TalkPause = new object();

		/// <summary>
		/// Last SetAiActive request made while an AI asset was loading; ExecuteLoadAI applies it
		/// after the load and then clears it.
		/// </summary>
		private bool? mSetAICache;

		/// <summary>
		/// True between the start of the asynchronous AI load and its completion; SetAiActive only
		/// caches its request while this is set.
		/// </summary>
		private bool mIsLoading;

		[NonSerialized]
		private string aiName;

		/// <summary>
		/// Stored by SetBehaviorPath and read by InitAi in Start, so the path has to be set before
		/// Start to be used there.
		/// </summary>
		private string mBehaviorPath;

		private string[] mDatas;

		private BehaviorTree mBehavior;

		/// <summary>
		/// Command currently being carried out; HasCommand counts it as pending, and SerializeAi
		/// writes it ahead of the queued ones.
		/// </summary>
		private ActionPara mAction;

		/// <summary>
		/// True while a RunCommands coroutine is draining the queue, so DoCommand starts at most
		/// one runner at a time.
		/// </summary>
		private bool mRunningCommands;

		private ActionPara mEngagement;

		/// <summary>
		/// FIFO of commands added by DoCommand. It is created in AwakeAi, so the command methods
		/// need Awake to have run.
		/// </summary>
		private Queue<ActionPara> mActionQueue;

		private Queue<ActionPara> mActionEngagement;

		/// <summary>
		/// Holders of stop claims, compared by reference. While any is present the tree stays
		/// disabled, and a stop takes precedence over any pause.
		/// </summary>
		private List<object> mStopClaimed = new List<object>();

		/// <summary>
		/// Holders of pause claims; the tree is paused rather than stopped only while this list is
		/// non-empty and mStopClaimed is empty.
		/// </summary>
		private List<object> mPauseClaimed = new List<object>();

		private BehaveState mBehaveState;

		private Actor mFollower;

		private Actor mTalker;

		private Actor mSpouse;

		/// <summary>
		/// Items this actor carries; saved with the AI block and handed out by FetchItemObjects.
		/// </summary>
		private List<ItemObject> mItems = new List<ItemObject>();

		private int mGhostType;

		public string BornScene = string.Empty;

		private GearSystemInfo gearInfo = new GearSystemInfo();

		/// <summary>
		/// Running ExecuteLoadAI, kept so that a newer SetAi request stops it before starting
		/// another load.
		/// </summary>
		private Coroutine mLoadAICoroutine;

		private Coroutine mReturnCoroutine;

		private TextMesh mText;

		private GoalMgr mGoalMgr;

		/// <summary>
		/// Set by ForceEnterTalkingState; while true, SetTalkingState ignores its calls so the
		/// forced Talking value is kept.
		/// </summary>
		private bool forceTalingState;

		/// <summary>
		/// Cache for GetBoundRadius: the controller and its radius are read on the first call and
		/// the radius is not read again afterwards.
		/// </summary>
		private CharacterController c;

		private Collider[] coliders;

		private float radius;

		public ActorClashDetector actorClashDetector;

		public ClashDetector clashDetector;

		private ClashTarget target;

		private ActorEquip equip;

		[SerializeField]
		private SkinnedMeshRenderer skinnedMeshRenderer;

		[SerializeField]
		private Region mCurRegion;

		/// <summary>
		/// Hand bones that ApplyHoldObj tries in this order when the requested bone cannot be
		/// found.
		/// </summary>
		private const string DefaultMountBoneName = "Bip001 R Hand";

		private const string DefaultMountBoneName1 = "Bip01 R Hand";

		/// <summary>
		/// Bone used for held objects while they are on the back rather than the hand.
		/// </summary>
		private const string BackMountBoneName = "Back";

		private GameObject mainHoldingObj;

		private string mainMountBoneName;

		private HoldingObjItem[] extraHoldingItems;

		/// <summary>
		/// Requested hand or back position, flipped by HoldObjOnHand and HoldObjOnBack.
		/// </summary>
		private bool holdObjOnHand;

		/// <summary>
		/// When true, which is the default, held objects stay on the hand bone whatever
		/// holdObjOnHand says; HoldItem sets it for each new item.
		/// </summary>
		private bool holdObjAlwaysOnHand = true;

		/// <summary>
		/// Whether the Hold action should be running; ApplyBothHandsState starts or stops Hold to
		/// match it.
		/// </summary>
		private bool bothHandsState;

		private bool holdingObjVisible = true;

		private const float IKRangeMin = 5f;

		private const float IKRangeMax = 15f;

		private const float IKPlayerDis = 128f;

		private const float IKAngle = 80;

		private const float IKRate = 0.5f;

		private const float IKRatePlayer = 0.5f;

		private const float IKTime = 2f;

		private Cyrivan.IK.IKController ikController;

		/// <summary>
		/// Proximity trigger registered for NPCs in InitIk and unregistered in DestroyIk.
		/// </summary>
		private DTriggerActor mTrigger;

		/// <summary>
		/// Task that clears the look target chosen by the proximity trigger; it is cancelled when a
		/// newer enforced look target replaces it.
		/// </summary>
		private TaskRunner.TaskObj mRunner;

		/// <summary>
		/// Pending delayed look-at assignment from SetLookAtTrans, cancelled by any newer look
		/// request or by ClearLookAtTrans.
		/// </summary>
		private TaskRunner.TaskObj mIKDelayRunner;

		/// <summary>
		/// Faction compared against in GetHpPercent: the hp bar shows only when the faction manager
		/// reports that this faction attacks the actor's faction.
		/// </summary>
		private const int PlayerFaction = 0;

		private string mActorName;

		public int id;

		public int tmpltId;

		[NonSerialized]
		public bool isBoss;

		[NonSerialized]
		public bool isMonster;

		public int materialId;

		public int[] hitSound;

		/// <summary>
		/// Base faction. factionId prefers the first modifier faction, then a tag-based faction,
		/// before falling back to this value; it is saved and loaded directly.
		/// </summary>
		private int mfactionId;

		/// <summary>
		/// Override factions in the order they were added; only element 0 is used, duplicates are
		/// allowed because Add never checks, and each Remove takes out one occurrence.
		/// </summary>
		private List<int> mfactionModifiers = new List<int>();

		/// <summary>
		/// Index-keyed slots that other systems can attach to this actor through SetCustomData and
		/// GetCustomData.
		/// </summary>
		private AutoSizeArray<object> customData = new AutoSizeArray<object>(1);

		public int deadSound;

		public int deadFxId;

		public int destroyFxId;

		public int hitEffect;

		private ActorMotor mMotor;

		private AnimController mAnim;

		private Pathfinder mPathfinder;

		private ActorSensor mSensor;

		private CharacterController mCc;

		private ProjectileShooter mShooter;

		[SerializeField]
		private GameObject m_modelRoot;

		/// <summary>
		/// Flag value set from tags in Start; IsActorType tests it bitwise.
		/// </summary>
		private EActorType mActorType;

		/// <summary>
		/// Named AND-combinations of conditions. InitModifiers creates only "Interact", so any
		/// other name makes AddModifier, RemoveModifier and GetResult throw KeyNotFoundException.
		/// </summary>
		private Dictionary<string, BoolLogic> mModifiers;

		private const float RayMaxDistance = 1000f;

		private Bus mBus;

		private SkillRunner mSkillRunner;

		public Action addComboHit;

		private int voiceLineId;

		/// <summary>
		/// Voice currently playing; it is stopped before another voice starts, so an actor plays
		/// one voice at a time.
		/// </summary>
		private AudioSource audioSource;

		[SerializeField]
		private AudioLip.AudioLipSync3D audioLip;

		/// <summary>
		/// Timer that ends the silent talk expression; StopSpeakingWithoutAudio cancels it.
		/// </summary>
		private TaskRunner.TaskObj talkTask;

		/// <summary>
		/// Seconds of talk animation per character of text, indexed by the game language value;
		/// language values beyond the array use index 2.
		/// </summary>
		private readonly float[] LanguageSpeed = { 0.075f, 0.05f, 0.05f };

        /// <summary>
        /// Attached decorations; they follow every visibility change and are destroyed when the
        /// player wakes up.
        /// </summary>
        private List<MountObject> mMountObjList = new List<MountObject>();

        /// <summary>
        /// Current Hp, Cp and Vp indexed by EType. Set writes a value and then clamps all three,
        /// while InternalSet writes without clamping.
        /// </summary>
        private float[] attrValues = new float[3];

        /// <summary>
        /// Floor for hp used by ValidateValue after being clamped into [0, HpMax]; the default -1
        /// becomes 0. With SetMinHp(1), Kill's hp = 0 turns into 1, intHp stays 1 and MonitorAttr
        /// never calls OnDeath.
        /// </summary>
        private float minHpValue = -1f;

        /// <summary>
        /// One blend state per expression layer, created by the first SetExpression on that layer;
        /// StopExpression with ExpressionLayer.Max walks all of them.
        /// </summary>
        private Dictionary<ExpressionLayer, ExpressionLayerBlendData> ExpressionLayerBlendDataDic = new Dictionary<ExpressionLayer, ExpressionLayerBlendData>(2);

        [Space(10f)]
        [SerializeField]
        private bool showIndicatorText = true;

        [SerializeField]
        private bool showIndicatorHp = true;

        /// <summary>
        /// Stored mission icon; MissionIconType.Max is the value the indicator receives when no
        /// icon should be shown.
        /// </summary>
        private MissionIconType missionIcon = MissionIconType.Max;

        public float BeAttackDmgRatio
        {
            get
            {
                return beAttackDmgRatio;
            }
            set
            {
                beAttackDmgRatio = value;
            }
        }
        public string SceneName
        {
            get
            {
                return sceneName;
            }
        }
        public bool alive
        {
            get
            {
                return mAlive;
            }
        }
        /// <summary>
        /// Setting it also stamps lastBeCastedTime with Time.time, including when Kill sets it to
        /// null.
        /// </summary>
        public ISkillCastable lastCaster
        {
            get
            {
                return mLastCaster;
            }
            private set
            {
                mLastCaster = value;
                lastBeCastedTime = Time.time;
            }
        }
        public float lastBeCastedTime { get; private set; }
        public event Action ClashReceiverEvent;

        /// <summary>
        /// Set by ISkillCastable.Damaged; every assignment stamps LastCastReceiverTime and raises
        /// ClashReceiverEvent, even when the same array is set again.
        /// </summary>
        public ISkillReceivable[] LastReceivers
        {
            get
            {
                return lastReceivers;
            }
            private set
            {
                lastReceivers = value;
                LastCastReceiverTime = Time.time;
                if (ClashReceiverEvent != null)
                {
                    ClashReceiverEvent();
                }
            }
        }
        public float LastCastReceiverTime { get; private set; }
        public Attr attribute
        {
            get
            {
                return mAttribute;
            }
        }
        public Buff buff
        {
            get
            {
                return mBuff;
            }
        }
        public int LevelValue
        {
            get
            {
                return mLevel.level;
            }
        }
        public Level Level
        {
            get
            {
                return mLevel;
            }
        }
        /// <summary>
        /// Sets the attributes for the given level, fills hp, cp and vp to their maxima and creates
        /// the buff container bound to the attributes. The observer is attached before SetAttrRow
        /// so attribute changes reach OnChanged, and Buff is created last because it takes the
        /// finished mAttribute.
        /// </summary>
        public void Init(int constAttrId, Level level)
        {
            mConstAttrId = constAttrId;
            mAlive = true;
            mLevel = level;
            mAttribute = new Attr();
            mAttribute.observer = this;
            SetAttrRow(mLevel.level);
            SetHpAsMax();
            SetCpAsMax();
            SetVpAsMax();
            mBuff = new Buff(mAttribute, this, this);
        }
        public void Revive(float rate = 1f)
        {
            Revive(rate, rate);
        }
        /// <summary>
        /// No-op for a living actor. Clears buffs, refills hp and cp to the given fractions of
        /// their maxima and vp fully, then undoes the death side effects. Example: Revive(0.5f, 1f)
        /// with HpMax 200 and CpMax 80 gives hp 100 and cp 80.
        /// </summary>
        public void Revive(float hpRate, float cpRate)
        {
            if (alive)
            {
                return;
            }
            mBuff.Clear();
            SetHpAsMax(hpRate);
            SetCpAsMax(cpRate);
            SetVpAsMax();
            mAlive = true;
            ExitBattle();
            // Cancels the 0.1 s delayed Death animation in case the revival comes before it has
            // started.
            Singleton<TaskRunner>.Instance.CancelTask(deathRunner);
            StopAction(ACType.Death);
            motor.Revive();
            if (reviveEvent != null)
            {
                reviveEvent(new ReviveEventArg(this));
            }
        }
        /// <summary>
        /// Death is not immediate: hp becomes 0, or the minimum-hp floor if higher, and the next
        /// MonitorAttr in Update calls OnDeath. Clearing the caster first means kill events report
        /// no killer and DeathForceMove does nothing.
        /// </summary>
        public void Kill()
        {
            if (!alive)
            {
                return;
            }
            lastCaster = null;
            hp = 0f;
        }
        public event Action<KillEventArg> killEvent;
        public static event Action<KillEventArg> staticKillEvent;
        public event Action<ReviveEventArg> reviveEvent;
        public event Action<HpChangeEventArg> hpChangeEvent;
        public static event Action<HpChangeEventArg> staticHpChangeEvent;
        /// <summary>
        /// Static events outlive actor instances; this drops every subscriber to both static events
        /// at once.
        /// </summary>
        public static void ClearStaticEventor()
        {
            staticHpChangeEvent = null;
            staticKillEvent = null;
        }
        /// <summary>
        /// Negative values are logged and ignored and zero is ignored. OnLevelChanged runs once
        /// even when the experience crosses several levels, because only the old and new level are
        /// compared.
        /// </summary>
        public void AddExp(int value)
        {
            if (value < 0)
            {
                Debug.LogWarning("error exp value:" + value);
                return;
            }
            if (value == 0)
            {
                return;
            }
            int oldLevel = LevelValue;
            mLevel.AddExp(value);
            if (oldLevel != LevelValue)
            {
                OnLevelChanged();
            }
        }
        public bool AddBuff(BuffItem item)
        {
            if (!alive)
            {
                return false;
            }
            return buff.AddBuff(item);
        }
        public bool RemoveBuff(BuffItem item)
        {
            if (!alive)
            {
                return false;
            }
            return buff.RemoveBuff(item);
        }
        /// <summary>
        /// Loads the constant attribute row for the level; when the factory returns no row it logs
        /// and leaves the previous raw data in place.
        /// </summary>
        private void SetAttrRow(int level)
        {
            AttrData attr = Singleton<RawConstAttrFactory>.Instance.Create(mConstAttrId, level);
            if (attr == null)
            {
                Debug.LogError("error init actor:" + name + " mConstAttrId:" + mConstAttrId + " level:" + level);
                return;
            }
            mAttribute.SetRaw(attr);
        }
        /// <summary>
        /// Called every Update. intHp truncates, so hp 0.7 counts as 0 and starts the death
        /// sequence; ValidateValue keeps hp from going below zero.
        /// </summary>
        private void MonitorAttr()
        {
            if (mAlive && intHp <= 0)
            {
                OnDeath();
            }
        }
        /// <summary>
        /// Runs from HpChange only when hp actually dropped. The hit breaks the current skill
        /// unless it is Breakless or the actor is Stoic, and then only with probability
        /// dmgEffectRotia, where 1 always passes. It then flashes the damage material, plays a hit
        /// sound, spawns effects and passes the hit bone and direction to the IK hit reaction.
        /// </summary>
        private void OnDmg(float dmg, int matId, HitResult hitInfo)
        {
            if (curSkill != null && !curSkill.Breakless && !attribute.Data.Stoic && dmgEffectRotia >= UnityEngine.Random.Range(0f, 1f))
            {
                mFreeze.Reset(-1f);
                BreakCurSkill();
            }
            if (dmgMatEffct != null)
            {
                // The renderer and the tween bindings are set up on the first hit only; later hits
                // just enable the tweener again.
                if (dmgRenderer == null)
                {
                    dmgRenderer = dmgMatEffct.transform.GetComponentInChildren<SkinnedMeshRenderer>();
                    if (dmgRenderer != null)
                    {
                        TweenMaterialColor[] tweens = dmgMatEffct.GetComponents<TweenMaterialColor>();
                        if (tweens != null)
                        {
                            foreach (TweenMaterialColor tween in tweens)
                            {
                                tween.property.renderer = dmgRenderer;
                                tween.property.propertyName = "_AlbedoColor";
                            }
                        }
                    }
                }
                dmgMatEffct.enabled = true;
            }
            DmgSound();
            DmgEffect(matId);
            if (hitInfo != null)
            {
                ApplyIkFx(hitInfo.hitTrans, hitInfo.hitDir);
            }
            else
            {
                ApplyIkFx(null, Vector3.zero);
            }
        }
        /// <summary>
        /// Looks up the hit-reaction component on every call; without one the hit produces no IK
        /// response.
        /// </summary>
        private void ApplyIkFx(Transform bone, Vector3 dir)
        {
            FinalIKBeAttackFX fx = GetComponentInChildren<FinalIKBeAttackFX>();
            if (fx == null)
            {
                return;
            }
            fx.Hit(bone, dir, 0.5f);
        }
        /// <summary>
        /// Plays one random sound from hitSound with 50% chance, since Range(0, 1) must exceed 0.5;
        /// nothing happens when no sounds are configured.
        /// </summary>
        private void DmgSound()
        {
            if (hitSound != null && hitSound.Length > 0)
            {
                float rate = 0.5f;
                if (UnityEngine.Random.Range(0f, 1f) > rate)
                {
                    int index = UnityEngine.Random.Range(0, hitSound.Length);
                    Module<AudioNs.AudioModule>.Self.PlayEffect2D(hitSound[index], false);
                }
            }
        }
        /// <summary>
        /// Spawns the actor's generic hit effect for 5 s and a particle chosen from the hit's
        /// material id paired with this actor's materialId for 3 s; PlayEffect spawns nothing while
        /// the actor is invisible.
        /// </summary>
        private void DmgEffect(int matId)
        {
            int particle = Singleton<MatEffectNs.MatEffectMgr>.Instance.GetMatParticle(matId, materialId);
            PlayEffect(hitEffect, 5f);
            PlayEffect(particle, 3f);
        }
        /// <summary>
        /// Buffs and the running skill are cleared before mAlive turns false. Static kill listeners
        /// are called before instance ones, both naming lastCaster as the killer, and the dead
        /// effect is created only for a positive deadFxId.
        /// </summary>
        private void OnDeath()
        {
            mBuff.Clear();
            BreakCurSkill();
            mAlive = false;
            if (deathForceMove)
            {
                DeathForceMove();
            }
            if (staticKillEvent != null)
            {
                staticKillEvent(new KillEventArg { killer = lastCaster, actor = this });
            }
            if (killEvent != null)
            {
                killEvent(new KillEventArg { killer = lastCaster, actor = this });
            }
            Module<AudioNs.AudioModule>.Self.PlayEffect2D(deadSound, false);
            if (deadFxId > 0)
            {
                Module<EffectNs.EffectMgr>.Self.Create(transform.position, deadFxId, 0f, 0f);
            }
            StopAllAction();
            // The death animation is delayed 0.1s so it starts after StopAllAction has taken
            // effect; a revival before then cancels it.
            deathRunner = Singleton<TaskRunner>.Instance.RunDelayTask(0.1f, false, () =>
            {
                TryDoAction(ACType.Death, ACTAnimationPara.Construct("Death", null, null, true));
            });
            // This revival is cancelled only by OnDestroy; if the actor is revived earlier, the
            // call does nothing because Revive returns for living actors.
            if (ContainTag("npc"))
            {
                reviveRunner = Singleton<TaskRunner>.Instance.RunDelayTask(5.1f, false, () =>
                {
                    Revive(1f, 1f);
                });
            }
        }
        /// <summary>
        /// Pushes the body horizontally away from the killer. Example: a killer 3 units due west on
        /// flat ground gives dir (1, 0, 0) and an initial velocity of (12, 6, 0). Skipped without a
        /// valid killer; the Equals(null) check catches a destroyed Unity object behind the
        /// interface.
        /// </summary>
        private void DeathForceMove()
        {
            if (lastCaster == null || lastCaster.Equals(null) || !lastCaster.IsValide())
            {
                return;
            }
            Vector3 dir = transform.position - lastCaster.GetPos();
            // Zeroing y before normalising keeps the push horizontal at full strength; the upward
            // part is added separately.
            dir.y = 0f;
            dir.Normalize();
            RequestForceMove(dir * 12f + Vector3.up * 6f, null, 0f);
        }
        /// <summary>
        /// Snapshots HpMax, CpMax, Attack and Defence before and after switching to the new level
        /// row and dispatches both with the new level. Hp and vp are refilled here, cp is not.
        /// </summary>
        private void OnLevelChanged()
        {
            BasicActorAttrGroup oldAttr = new BasicActorAttrGroup(constAttr.HpMax, constAttr.CpMax, constAttr.Attack, constAttr.Defence);
            SetAttrRow(LevelValue);
            SetHpAsMax();
            SetVpAsMax();
            EffectPlayer player = GetEffectPlayer();
            if (player != null)
            {
                player.PlayLevelup();
            }
            Module<AudioNs.AudioModule>.Self.PlayEffect2D(LevelUpAudioId, false);
            BasicActorAttrGroup newAttr = new BasicActorAttrGroup(constAttr.HpMax, constAttr.CpMax, constAttr.Attack, constAttr.Defence);
            MessageManager.Instance.Dispatch("ActorLevelChange", new object[] { this, oldAttr, newAttr, LevelValue }, DispatchType.IMME, 2f);
        }
        /// <summary>
        /// Runs when the attribute data changes. Current values are first rescaled to the new
        /// maxima, then a change in Dizzy starts or stops the Stun action.
        /// </summary>
        void ModifiableObject<AttrData>.IObserver<AttrData>.OnChanged(AttrData old)
        {
            ChangeValueByPercent(old);
            if (old.Dizzy != attribute.Data.Dizzy)
            {
                if (attribute.Data.Dizzy)
                {
                    TryDoAction(ACType.Stun, null);
                }
                else
                {
                    StopAction(ACType.Stun);
                }
            }
        }
        public bool MotionSoundEnable
        {
            get
            {
                return motionSoundEnable;
            }
        }
        public void ToggleMotionSound(bool open)
        {
            motionSoundEnable = open;
        }

        /// <summary>
        /// Weapon skills, when set, replace the defaults entirely; SetWeaponSkillIds(null) falls
        /// back to the defaults.
        /// </summary>
        public int[] SkillIds
        {
            get
            {
                return weaponSkillIds != null ? weaponSkillIds : defaultSkillIds;
            }
        }

        public int GetSkillCount()
        {
            return SkillIds == null ? 0 : SkillIds.Length;
        }

        /// <summary>
        /// An out-of-range index and a missing skill list both yield 0.
        /// </summary>
        public int GetSkillId(int index)
        {
            if (index < 0 || SkillIds == null || index >= SkillIds.Length)
                return 0;
            return SkillIds[index];
        }

        /// <summary>
        /// Sets the default skill identifiers.
        /// </summary>
        /// <param name="skillIds">Skill identifiers.</param>
        public void SetDefaultSkillIds(int[] skillIds)
        {
            defaultSkillIds = skillIds;
        }

        /// <summary>
        /// Sets the weapon skill ids.
        /// </summary>
        /// <param name="skillIds">Skill identifiers.</param>
        public void SetWeaponSkillIds(int[] skillIds)
        {
            weaponSkillIds = skillIds;
        }

        public float WalkSpeed
        {
            get
            {
                return GetLimitedSpeed(walkSpeed);
            }
        }
        public float RunSpeed
        {
            get
            {
                return GetLimitedSpeed(runSpeed);
            }
        }
        public float FastRunSpeed
        {
            get
            {
                return GetLimitedSpeed(fastRunSpeed);
            }
        }
        public float SpeedFactor
        {
            set
            {
                speedFactor = value;
            }
        }
        public float SpeedLimitFactor
        {
            set
            {
                speedLimitFactor = value;
            }
        }
        /// <summary>
        /// Scales a base speed by speedFactor and caps it at GetSpeedLimit. Example with
        /// speedFactor 1, speedLimitFactor 0 and motor.maxSpeed 7.2: walk 3.2 stays 3.2, fast run
        /// 16 is capped to 7.2.
        /// </summary>
        private float GetLimitedSpeed(float value)
        {
            float v = value * speedFactor;
            float limit = GetSpeedLimit();
            return Mathf.Min(v, limit);
        }
        /// <summary>
        /// Linear blend from motor.maxSpeed at factor 0 to 0.8 at factor 1. Example: maxSpeed 7.2
        /// and factor 0.5 give (0.8 - 7.2) * 0.5 + 7.2 = 4.0. It reads motor, so speed properties
        /// need an actor with a motor.
        /// </summary>
        private float GetSpeedLimit()
        {
            float walk = motor.maxSpeed;
            float run = 0.8f;
            return (run - walk) * speedLimitFactor + walk;
        }
        public bool Rolling()
        {
            return IsActionRunning(ACType.Dodge);
        }
        /// <summary>
        /// Without a behavior tree the Repulse action is tried directly; with one, the tree
        /// receives a Repulse event with the same three arguments and decides what to do.
        /// </summary>
        public void RequestForceMove(Vector3 initVelocity, string animation = null, float minTime = 0f)
        {
            if (mBehavior == null)
            {
                TryDoAction(ACType.Repulse, ACTRepulsePara.Construct(initVelocity, animation, minTime));
            }
            else
            {
                this.SendBehaviorEvent<object, object, object>("Repulse", initVelocity, animation, minTime);
            }
        }
        public T GetAction<T>(ACType type) where T : ACTAction
        {
            return actMgr.GetAction<T>(type);
        }
        public bool DoAction(ACType type, ACTPara para)
        {
            return actMgr.DoAction(type, para);
        }
        public bool TryDoAction(ACType type, ACTPara para = null)
        {
            return actMgr.TryDoAction(type, para);
        }
        public bool StopAction(ACType type)
        {
            return actMgr.StopAction(type);
        }
        /// <summary>
        /// Stopping everything also stops Hold, so ApplyBothHandsState starts it again when
        /// both-hands state is on.
        /// </summary>
        public void StopAllAction()
        {
            actMgr.StopAll();
            ApplyBothHandsState();
        }
        public bool HasActionRunning()
        {
            return actMgr.HasActionRunning();
        }
        public bool IsActionRunning(ACType type)
        {
            return actMgr.IsActionRunning(type);
        }
        public bool CanDoAction(ACType acType)
        {
            return actMgr.CanDoAction(acType);
        }
        public System.Collections.ObjectModel.ReadOnlyCollection<int> GetActions()
        {
            return actMgr.GetRunningActions();
        }
        /// <summary>
        /// Callbacks receive the ACType as an int; passing the same delegates to UnsubscribeAction
        /// removes them again.
        /// </summary>
        public void SubscribeAction(Action<int> start, Action<int> interrupt, Action<int> end)
        {
            actMgr.OnActionStart += start;
            actMgr.OnActionInterrupt += interrupt;
            actMgr.OnActionEnd += end;
        }
        public void UnsubscribeAction(Action<int> start, Action<int> interrupt, Action<int> end)
        {
            actMgr.OnActionStart -= start;
            actMgr.OnActionInterrupt -= interrupt;
            actMgr.OnActionEnd -= end;
        }
        private ACTMgr actMgr
        {
            get
            {
                return mActMgr;
            }
        }
        private void InitActionRunner()
        {
            mActMgr = new ACTMgr(this);
        }
        private void UpdateActionState()
        {
            mActMgr.Update();
        }
        public Actor talker
        {
            get
            {
                return mTalker;
            }
        }
        public BehaviorTree behavior
        {
            get
            {
                return mBehavior;
            }
        }
        public ActionPara action
        {
            get
            {
                return mAction;
            }
            set
            {
                mAction = value;
            }
        }
        public ActionPara engagement
        {
            get
            {
                return mEngagement;
            }
            set
            {
                mEngagement = value;
            }
        }
        /// <summary>
        /// Any state other than Default cancels the return-home walk, releasing its stop claim, and
        /// releases the talk pause, so the tree can run the new state.
        /// </summary>
        public BehaveState behaveState
        {
            get
            {
                return mBehaveState;
            }
            set
            {
                mBehaveState = value;
                if (mBehaveState != BehaveState.Default)
                {
                    StopReturnHome();
                    ReleasePause(s_TalkPause);
                }
            }
        }
        /// <summary>
        /// The player counts as always in the active scene; others only when their scene name is
        /// set and equals the current scenario name.
        /// </summary>
        public bool IsActiveScene()
        {
            if (IsActorType(EActorType.Player))
            {
                return true;
            }
            return !string.IsNullOrEmpty(sceneName) && sceneName == Module<ScenarioNs.ScenarioModule>.Self.CurrentScenarioName;
        }
        /// <summary>
        /// A new value lazily creates the label and updates its text, object name and colour;
        /// values other than 1, 2 and 3 blank the text. Setting the current value again does
        /// nothing.
        /// </summary>
        public int ghostType
        {
            get
            {
                return mGhostType;
            }
            set
            {
                if (mGhostType != value)
                {
                    mGhostType = value;
                    if (mText == null)
                    {
                        InitTextMesh();
                    }
                    if (mText != null)
                    {
                        if (mGhostType == 1)
                        {
                            mText.text = "Watcher";
                            mText.name = "Ghost_Watcher";
                            mText.color = Color.green;
                        }
                        else if (mGhostType == 2)
                        {
                            mText.text = "Human";
                            mText.name = "Ghost_Human";
                            mText.color = Color.blue;
                        }
                        else if (mGhostType == 3)
                        {
                            mText.text = "Ghost";
                            mText.name = "Ghost_Ghost";
                            mText.color = Color.red;
                        }
                        else
                        {
                            mText.text = string.Empty;
                            mText.name = "Ghost_None";
                        }
                    }
                }
            }
        }
        public GearSystemInfo GearInfo
        {
            get
            {
                return gearInfo;
            }
        }
        /// <summary>
        /// Called from Awake: creates the goal manager and both queues and subscribes OnNewDay,
        /// which DestroyAi removes again.
        /// </summary>
        private void AwakeAi()
        {
            mGoalMgr = new GoalMgr(this);
            mActionQueue = new Queue<ActionPara>();
            mActionEngagement = new Queue<ActionPara>();
            Module<SleepModule>.Self.PlayerWakeUpBeforeArchiveEvent += OnNewDay;
        }
        /// <summary>
        /// Places the label at the height of the controller bounds, turned 180 degrees about y; it
        /// relies on mCc through GetBoundHeight.
        /// </summary>
        private void InitTextMesh()
        {
            if (mText != null)
            {
                return;
            }
            GameObject obj = new GameObject("GhostType");
            obj.transform.parent = transform;
            obj.transform.localPosition = Vector3.up * GetBoundHeight();
            obj.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
            mText = obj.AddComponent<TextMesh>();
            mText.alignment = TextAlignment.Center;
            mText.anchor = TextAnchor.MiddleCenter;
            mText.characterSize = 0.2f;
        }
        /// <summary>
        /// Called from Start: records the spawn position and rotation, then builds the tree from
        /// the path given earlier by SetBehaviorPath.
        /// </summary>
        private void InitAi()
        {
            BornPos = gamePos;
            BornRotation = transform.rotation.eulerAngles;
            InitBehavior(mBehaviorPath, mDatas);
        }
        /// <summary>
        /// The sleep module can already be gone during teardown, so the unsubscribe runs only when
        /// it still exists.
        /// </summary>
        private void DestroyAi()
        {
            if (Module<SleepModule>.Self != null)
            {
                Module<SleepModule>.Self.PlayerWakeUpBeforeArchiveEvent -= OnNewDay;
            }
        }
        /// <summary>
        /// Sets the Talking animator bool and locks it against SetTalkingState until called with
        /// false. For any actor other than the player actor, the AI is switched off while talking
        /// and back on afterwards.
        /// </summary>
        public void ForceEnterTalkingState(bool state)
        {
            forceTalingState = state;
            var animControl = GetComponent<AnimController>();
            animControl.SetBool("Talking", state);
            if (this != Module<Player>.Self.actor)
            {
                SetAiActive(!state);
            }
        }
        public void SetTalkingState(bool state)
        {
            if (forceTalingState)
            {
                return;
            }
            var animControl = GetComponent<AnimController>();
            animControl.SetBool("Talking", state);
        }
        public void PlayTalking(bool talking)
        {

        }
        public void SetBehaviorPath(string behavePath, string[] data = null)
        {
            mBehaviorPath = behavePath;
            mDatas = data;
        }
        /// <summary>
        /// Builds a new child GameObject with a BehaviorTree and a per-actor copy of the asset; an
        /// empty path or an asset that fails to load leaves mBehavior unchanged. Stop and pause
        /// claims made before the tree existed decide how it starts.
        /// </summary>
        public void InitBehavior(string behavePath, string[] data = null)
        {
            if (string.IsNullOrEmpty(behavePath))
            {
                return;
            }
            ExternalBehavior b = Resources.Load(behavePath) as ExternalBehavior;
            if (b != null)
            {
                // StartWhenEnabled false keeps the tree from starting on its own, leaving the
                // start to the claim checks below.
                mBehavior = new GameObject("bh_" + Path.GetFileName(behavePath)).AddComponent<BehaviorTree>();
                if (mBehavior != null)
                {
                    mBehavior.transform.parent = transform;
                    mBehavior.transform.localPosition = Vector3.zero;
                    mBehavior.transform.localRotation = Quaternion.identity;
                    mBehavior.StartWhenEnabled = false;
                    mBehavior.RestartWhenComplete = true;
                    // Instantiate gives this actor its own copy, so variables set for it stay out
                    // of the shared resource.
                    mBehavior.ExternalBehavior = Instantiate(b);
                    try
                    {
                        if (mStopClaimed.Count > 0)
                        {
                            mBehavior.DisableBehavior();
                        }
                        else if (mPauseClaimed.Count > 0)
                        {
                            mBehavior.DisableBehavior(true);
                        }
                        else
                        {
                            mBehavior.EnableBehavior();
                        }
                        SetBehaviorPara(mBehavior, data);
                    }
                    catch (Exception e)
                    {
                        // Errors from enabling the tree or from SetBehaviorPara, such as text that
                        // does not parse as a number, are rethrown with the asset path.
                        throw new Exception("Init Ai Error : " + behavePath + "[" + e + "]");
                    }
                }
                // A spouse set before this tree existed was only stored, so it is written into the
                // new tree's Spouse variable here.
                if (mSpouse != null)
                {
                    SetSpouse(mSpouse);
                }
            }
        }
        /// <summary>
        /// Always binds the Actor variable. Each data entry must be exactly "key=value" with one
        /// '='; both parts are trimmed and only variables that exist are set. Example: " Speed =
        /// 2.5 " sets a SharedFloat named Speed to 2.5, while "a=b=c" splits into three parts and
        /// is skipped.
        /// </summary>
        public void SetBehaviorPara(BehaviorTree behavior, string[] data = null)
        {
            behavior.SetVariableValue("Actor", this);
            if (data != null && data.Length > 0)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    var kv = data[i].Split('=');
                    if (kv.Length == 2)
                    {
                        string key = kv[0].Trim();
                        string value = kv[1].Trim();
                        var var = behavior.GetVariable(key);
                        if (var != null)
                        {
                            SetValue(behavior, var, value);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Converts by the variable's shared type; variables of other types are left unchanged.
        /// Convert throws on text it cannot parse, for example "abc" for a SharedInt.
        /// </summary>
        private void SetValue(BehaviorTree behavior, SharedVariable var, string value)
        {
            if (var is SharedInt)
            {
                behavior.SetVariableValue(var.Name, Convert.ToInt32(value));
            }
            else if (var is SharedFloat)
            {
                behavior.SetVariableValue(var.Name, Convert.ToSingle(value));
            }
            else if (var is SharedString)
            {
                behavior.SetVariableValue(var.Name, value);
            }
            else if (var is SharedBool)
            {
                behavior.SetVariableValue(var.Name, Convert.ToBoolean(value));
            }
        }
        /// <summary>
        /// Adds a stop claim once per object reference and disables the tree; a duplicate claim
        /// returns early, so one ReleaseStop undoes it.
        /// </summary>
        public void ClaimStop(object obj)
        {
            if (obj == null)
            {
                return;
            }
            for (int i = mStopClaimed.Count - 1; i >= 0; --i)
            {
                if (object.ReferenceEquals(mStopClaimed[i], obj))
                {
                    return;
                }
            }
            mStopClaimed.Add(obj);
            if (mBehavior != null)
            {
                mBehavior.DisableBehavior();
            }
        }
        /// <summary>
        /// Removes the claim and re-enables the tree only when no stop or pause claim remains;
        /// releasing an object that holds no claim does nothing.
        /// </summary>
        public void ReleaseStop(object obj)
        {
            if (obj == null)
            {
                return;
            }
            for (int i = mStopClaimed.Count - 1; i >= 0; --i)
            {
                if (object.ReferenceEquals(mStopClaimed[i], obj))
                {
                    mStopClaimed.RemoveAt(i);
                    if (mBehavior != null && mStopClaimed.Count == 0 && mPauseClaimed.Count == 0)
                    {
                        mBehavior.EnableBehavior();
                    }
                }
            }
        }
        /// <summary>
        /// The pause is applied only when no stop claim is active; while stopped it is just
        /// recorded, and releasing the stops then keeps the tree disabled until this pause is
        /// released too.
        /// </summary>
        public void ClaimPause(object obj)
        {
            if (obj == null)
            {
                return;
            }
            for (int i = mPauseClaimed.Count - 1; i >= 0; --i)
            {
                if (object.ReferenceEquals(mPauseClaimed[i], obj))
                {
                    return;
                }
            }
            mPauseClaimed.Add(obj);
            if (mBehavior != null && mStopClaimed.Count == 0)
            {
                Debug.Log("Pause Behavior : " + actorName);
                mBehavior.DisableBehavior(true);
            }
        }
        /// <summary>
        /// Counterpart of ReleaseStop for pause claims; the tree resumes only when both claim lists
        /// are empty.
        /// </summary>
        public void ReleasePause(object obj)
        {
            if (obj == null || mBehavior == null)
            {
                return;
            }
            for (int i = mPauseClaimed.Count - 1; i >= 0; --i)
            {
                if (object.ReferenceEquals(mPauseClaimed[i], obj))
                {
                    mPauseClaimed.RemoveAt(i);
                    if (mBehavior != null && mStopClaimed.Count == 0 && mPauseClaimed.Count == 0)
                    {
                        Debug.Log("Enable Behavior : " + actorName);
                        mBehavior.EnableBehavior();
                    }
                }
            }
        }
        /// <summary>
        /// Switches the tree directly without touching the claim lists, so a later claim or release
        /// can override it.
        /// </summary>
        public void EnableBehavior(bool value)
        {
            if (mBehavior != null)
            {
                if (value)
                {
                    mBehavior.EnableBehavior();
                }
                else
                {
                    mBehavior.DisableBehavior();
                }
            }
        }
        /// <summary>
        /// Holds the return-home stop claim while retrying the Transfer action every frame. The
        /// loop also ends as soon as CanRestart fails, on a non-default state or a pending command,
        /// and either way the claim is released.
        /// </summary>
        IEnumerator ResetEnumerator(string sceneName, Vector3 pos)
        {
            ClaimStop(s_ReturnHome);
            while (CanRestart() && !TryDoAction(ACType.Transfer, ACTransferPara.Construct(sceneName, pos, Vector3.zero)))
            {
                yield return null;
            }
            ReleaseStop(s_ReturnHome);
        }
        /// <summary>
        /// Restarts the return. An earlier coroutine is stopped first, and since it shares the same
        /// claim token the claim is not taken twice.
        /// </summary>
        public void ReturnHome(string sceneName, Vector3 pos)
        {
            if (mReturnCoroutine != null)
            {
                StopCoroutine(mReturnCoroutine);
            }
            mReturnCoroutine = StartCoroutine(ResetEnumerator(sceneName, pos));
        }
        /// <summary>
        /// Works whether or not a return is running: a stopped coroutine never reaches its own
        /// ReleaseStop, so the claim is released here, and ReleaseStop ignores a token that is not
        /// held.
        /// </summary>
        public void StopReturnHome()
        {
            if (mReturnCoroutine != null)
            {
                StopCoroutine(mReturnCoroutine);
            }
            ReleaseStop(s_ReturnHome);
        }
        /// <summary>
        /// The tree may only restart its routine in the default state with no command queued or
        /// running.
        /// </summary>
        public bool CanRestart()
        {
            return mBehaveState == BehaveState.Default && HasCommand() == false;
        }
        public void SetBehaviorValue(string name, object value)
        {
            if (mBehavior != null)
            {
                SharedVariable v = mBehavior.GetVariable(name);
                if (v != null)
                {
                    v.SetValue(value);
                }
                else
                {
                    Debug.LogError("No variable exists with name " + name + " of actor " + gameObject.name);
                }
            }
        }
        public object GetBehaviorValue(string name)
        {
            if (mBehavior == null) return null;
            SharedVariable v = mBehavior.GetVariable(name);
            return v != null ? v.GetValue() : null;
        }
        /// <summary>
        /// A missing name yields null, but a variable of another type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public T GetBehaviorVariable<T>(string name) where T : SharedVariable
        {
            return mBehavior != null ? (T)mBehavior.GetVariable(name) : null;
        }
        /// <summary>
        /// Stops the running command's action and empties the queue; a RunCommands loop in progress
        /// then sees the action stopped and the queue empty, and ends.
        /// </summary>
        public void ClearActionQueue()
        {
            if (mAction != null)
            {
                StopAction(mAction.type);
            }
            mAction = null;
            mActionQueue.Clear();
        }
        /// <summary>
        /// Cancels return home and the talk pause so neither holds up the command, then queues it.
        /// </summary>
        public void DoCommand(ACType type, ACTPara para = null)
        {
            StopReturnHome();
            ReleasePause(s_TalkPause);
            mActionQueue.Enqueue(new ActionPara(type, para));
            // A villager carries out its queue itself, as the player's RunCache does the player's.
            if (!mRunningCommands && this != Module<Player>.Self.actor)
            {
                mRunningCommands = true;
                Singleton<TaskRunner>.Instance.StartCoroutine(RunCommands());
            }
        }
        /// <summary>
        /// Waits one frame first, so commands queued in the same frame are present before draining.
        /// Each command is retried with TryDoAction every frame until accepted, and the loop waits
        /// while that action runs before taking the next.
        /// </summary>
        private IEnumerator RunCommands()
        {
            ActionPara para;
            yield return null;
            while ((para = GetCommand()) != null)
            {
                mAction = para;
                while (!TryDoAction(para.type, para.para))
                {
                    yield return null;
                }
                while (IsActionRunning(para.type))
                {
                    yield return null;
                }
                mAction = null;
            }
            // Cleared only after the queue has run dry, so a DoCommand after this point starts a
            // new runner.
            mRunningCommands = false;
        }
        public ActionPara GetCommand()
        {
            return mActionQueue.Count > 0 ? mActionQueue.Dequeue() : null;
        }
        public bool HasCommand()
        {
            return mActionQueue.Count > 0 || mAction != null;
        }
        public bool HasQuest()
        {
            return HasCommand() || mBehaveState != BehaveState.Default;
        }
        /// <summary>
        /// True when the running or any queued command is a Transfer.
        /// </summary>
        public bool HasCommandTranslate()
        {
            if (mAction != null && mAction.type == ACType.Transfer)
            {
                return true;
            }
            foreach (var v in mActionQueue)
            {
                if (v != null && v.type == ACType.Transfer)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Counterpart of ClearActionQueue for engagements; the engagement queue is filled by
        /// DoEngagement and read by GetEngagement and has no runner of its own.
        /// </summary>
        public void ClearEngagement()
        {
            if (mEngagement != null)
            {
                StopAction(mEngagement.type);
            }
            mEngagement = null;
            mActionEngagement.Clear();
        }
        public void DoEngagement(ACType type, ACTPara para = null)
        {
            mActionEngagement.Enqueue(new ActionPara(type, para));
        }
        public ActionPara GetEngagement()
        {
            return mActionEngagement.Count > 0 ? mActionEngagement.Dequeue() : null;
        }
        public bool HasEngagement()
        {
            return mActionEngagement.Count > 0 || mEngagement != null;
        }
        public void SetState(BehaveState state)
        {
            if (mBehavior != null)
            {
                mBehavior.SetVariableValue("BehaveState", state);
            }
        }
        /// <summary>
        /// Does nothing without a behavior tree. A null talker ends the conversation: the look
        /// target is cleared if there was a talker, the talk pause is released and the tree's
        /// Talker is reset.
        /// </summary>
        public void SetConversation(Actor talker, string anim = "", int bubbleId = 0, float bubbleTime = 0f)
        {
            if (mBehavior != null)
            {
                if (talker == null)
                {
                    if (mTalker != null)
                    {
                        ClearLookAtTrans();
                    }
                    mTalker = null;
                    ReleasePause(s_TalkPause);
                    mBehavior.SetVariableValue("Talker", null);
                }
                else
                {
                    mTalker = talker;
                    // For a player talker the delay is 0, so the head turns at once; otherwise a
                    // random delay of up to one second is passed to SetLookAtTrans as delayTime.
                    float prob = talker.IsActorType(EActorType.Player) ? 0 : UnityEngine.Random.Range(0f, 1f);
                    // When the camera is in first-person position and the NPC focus camera will
                    // move, the actor looks at the camera's source transform instead of the
                    // talker's head.
                    if (Cyrivan.CameraSystemNs.CameraManager.Instance.IsCameraInFirstPosition 
                        && Cyrivan.CameraSystemNs.CameraManager.Instance.IsFocusNPCCameraWillMove)
                    {
                        SetLookAtTrans(Cyrivan.CameraSystemNs.CameraManager.Instance.SourceTransform, true, prob);
                    }
                    else
                    {
                        SetLookAtTrans(mTalker.GetHead(), true, prob);
                    }

                    // When a conversation cannot start now and no Transfer is pending, the tree is
                    // paused until the talker is cleared or behaveState changes; otherwise actions
                    // are stopped and the tree gets the talk variables and a Talk event.
                    if (!CanDoAction(ACType.Conversation) && !HasCommandTranslate())
                    {
                        ClaimPause(s_TalkPause);
                    }
                    else
                    {
                        StopAllAction();
                        mBehavior.SetVariableValue("Talker", talker);
                        mBehavior.SetVariableValue("TalkName", anim);
                        mBehavior.SetVariableValue("TalkBubbleID", bubbleId);
                        mBehavior.SetVariableValue("TalkBubbleTime", bubbleTime);
                        this.SendBehaviorEvent<object, object, object>("Talk", anim, bubbleId, bubbleTime);
                    }
                }
            }
        }
        public Actor GetFollower()
        {
            return mFollower;
        }
        /// <summary>
        /// Reassigning the same actor does nothing. Otherwise the player module is told when the
        /// player stops or starts following, and the new follower is mirrored into the tree.
        /// </summary>
        public void SetFollower(Actor follower)
        {
            if (mFollower != follower)
            {
                if (mFollower != null)
                {
                    OnFollowerExit(mFollower);
                }
                mFollower = follower;
                if (mFollower != null)
                {
                    OnFollowerEnter(mFollower);
                }
                if (mBehavior != null)
                {
                    mBehavior.SetVariableValue("Follower", mFollower);
                }
            }
        }
        public void SetSpouse(Actor spouse)
        {
            mSpouse = spouse;
            if (mBehavior != null)
            {
                mBehavior.SetVariableValue("Spouse", mSpouse);
            }
        }
        private void OnFollowerEnter(Actor follower)
        {
            if (Module<Player>.Self.actor == follower)
            {
                Module<Player>.Self.AddFollower(this);
            }
        }
        private void OnFollowerExit(Actor follower)
        {
            if (Module<Player>.Self.actor == follower)
            {
                Module<Player>.Self.RemoveFollower(this);
            }
        }
        /// <summary>
        /// Always returns true; the load itself is asynchronous and reports completion through
        /// onFinished.
        /// </summary>
        public bool SetAi(string aiName, bool forceActiveAI = true, Action onFinished = null)
        {
            SetAiInternal(aiName, forceActiveAI, onFinished);
            return true;
        }
        public bool SetAiNextFrame(string aiName, bool forceActiveAI = true)
        {
            StartCoroutine(SetAiInternal_delay(aiName, forceActiveAI));
            return true;
        }
        private IEnumerator SetAiInternal_delay(string aiName, bool forceActiveAI = true)
        {
            yield return null;
            SetAiInternal(aiName, forceActiveAI);
        }
        /// <summary>
        /// Requests for the AI already loaded are ignored; otherwise a load still in progress is
        /// stopped and replaced. The coroutine runs on TaskRunner, so it keeps running while this
        /// GameObject is inactive.
        /// </summary>
        private void SetAiInternal(string aiName, bool forceActiveAI = true, Action onFinished = null)
        {
            if (aiName == this.aiName)
            {
                return;
            }

            if (mLoadAICoroutine != null)
                Singleton<TaskRunner>.Instance.StopCoroutine(mLoadAICoroutine);
            mLoadAICoroutine = Singleton<TaskRunner>.Instance.StartCoroutine(ExecuteLoadAI(aiName, forceActiveAI, onFinished));
        }
        /// <summary>
        /// Loads the AI asset asynchronously into the first BehaviorTree under this actor, inactive
        /// ones included; without one it ends at once and onFinished is not called.
        /// </summary>
        private IEnumerator ExecuteLoadAI(string aiName, bool forceActiveAI, Action onFinished)
        {
            // 加载AI行为树
            BehaviorTree behaviorTree = GetComponentInChildren<BehaviorTree>(true);
            if (behaviorTree == null)
            {
                yield break;
            }
            mIsLoading = true;
            // While the load is pending, mIsLoading diverts SetAiActive calls into mSetAICache
            // instead of touching the tree.
            behaviorTree.enabled = false;
            ResourceRequest res = Resources.LoadAsync(aiName);
            yield return res;
            mIsLoading = false;
            // Whether the tree's object was active before the swap; with forceActiveAI false this
            // decides whether it is turned back on.
            bool alreadyEnable = behaviorTree.gameObject.activeSelf;
            ExternalBehaviorTree externalBehavior = res.asset as ExternalBehaviorTree;
            // An asset of the wrong type or a path that loads nothing is logged and the load
            // stops; aiName keeps its old value, so the same path can be requested again.
            if (externalBehavior == null)
            {
                Debug.LogError("错误：所设置的行为树文件不存在！ AI：[" + aiName + "] NPC: [" + this.name + "]");
                yield break;
            }
            this.aiName = aiName;
            if (BehaviorManager.instance)
            {
                // Removes the old tree's runtime state from the behavior manager before the
                // external behavior is replaced.
                BehaviorManager.instance.DestroyBehavior(behaviorTree);
            }
            behaviorTree.enabled = true;
            // StartWhenEnabled stays false while the asset is swapped and is set true afterwards,
            // so the new tree starts the next time SetAiActive enables it.
            behaviorTree.StartWhenEnabled = false;
            behaviorTree.DisableBehavior();
            behaviorTree.ExternalBehavior = externalBehavior;
            behaviorTree.StartWhenEnabled = true;
            if (forceActiveAI)
            {
                SetAiActive(true);
            }
            else if (alreadyEnable)
            {
                SetAiActive(true);
            }
            // A SetAiActive request made during the load is applied last and wins. Example:
            // forceActiveAI true and SetAiActive(false) during loading leave the AI off.
            if (mSetAICache.HasValue)
            {
                SetAiActive(mSetAICache.Value);
                mSetAICache = null;
            }

            if (onFinished != null)
                onFinished();
        }
        /// <summary>
        /// While an AI is loading the request is cached and reported as handled; otherwise the
        /// first BehaviorTree child is activated or deactivated, and false is returned when there
        /// is none.
        /// </summary>
        public bool SetAiActive(bool b)
        {
            if (mIsLoading)
            {
                mSetAICache = b;
                return true;
            }
            BehaviorTree behaviorTree = GetComponentInChildren<BehaviorTree>(true);
            if (behaviorTree == null)
            {
                return false;
            }
            behaviorTree.gameObject.SetActive(b);
            if (b)
            {
                behaviorTree.EnableBehavior();
            }
            else
            {
                behaviorTree.DisableBehavior();
            }
            return true;
        }
        public bool IsAiActive()
        {
            BehaviorTree behavior = GetComponentInChildren<BehaviorTree>(true);
            if (behavior == null)
            {
                return false;
            }
            return behavior.isActiveAndEnabled;
        }
        /// <summary>
        /// Writes the count, then each item; DeserializeItem reads the same layout.
        /// </summary>
        private void SerializeItem(BinaryWriter w)
        {
            w.Write(mItems.Count);
            for (int i = 0; i < mItems.Count; ++i)
            {
                ItemObject.Serialize(w, mItems[i]);
            }
        }

        /// <summary>
        /// Appends the loaded items to mItems rather than replacing the list.
        /// </summary>
        public void DeserializeItem(BinaryReader r)
        {
            int count = r.ReadInt32();
            for (int i = 0; i < count; ++i)
            {
                mItems.Add(ItemObject.Deserialize(r));
            }
        }

        /// <summary>
        /// Example: running action A with queue [B, C] writes the count 3, then A, B and C;
        /// DeserializeAi restores them as the queue A, B, C with no current action.
        /// </summary>
        public void SerializeAi(BinaryWriter w)
        {
            // Layout: version, state, action count, then type and data for each action, then goals
            // and items. The running action is written as the first queued one. A copy of
            // mActionQueue is drained, so the live queue is kept after saving.
            w.Write(Version_Behavior_Cur);
            w.Write((int)mBehaveState);
            if (mAction != null)
            {
                w.Write(mActionQueue.Count + 1);
            }
            else
            {
                w.Write(mActionQueue.Count);
            }
            Queue<ActionPara> queue = new Queue<ActionPara>(mActionQueue);
            ActionPara para = null;
            if (mAction != null)
            {
                para = mAction;
            }
            else if (queue.Count > 0)
            {
                para = queue.Dequeue();
            }
            while (para != null)
            {
                w.Write((int)para.type);
                para.Serialize(w);
                if (queue.Count > 0)
                {
                    para = queue.Dequeue();
                }
                else
                {
                    para = null;
                }
            }
            mGoalMgr.Serialize(w);
            SerializeItem(w);
        }
        /// <summary>
        /// The first int is the format number. The state is always read and goes through the
        /// behaveState setter, so a non-default state cancels return home and the talk pause. The
        /// queue is replaced only when the saved count is above zero; a saved empty queue leaves
        /// existing commands in place.
        /// </summary>
        public void DeserializeAi(BinaryReader r)
        {
            int b = r.ReadInt32();
            if (b >= 0)
            {
                behaveState = (BehaveState)r.ReadInt32();
            }
            int actionCount = r.ReadInt32();
            if (actionCount > 0)
            {
                mActionQueue.Clear();
                for (int i = 0; i < actionCount; ++i)
                {
                    int type = r.ReadInt32();
                    var action = new ActionPara((ACType)type);
                    action.Deserialize(r);
                    mActionQueue.Enqueue(action);
                }
            }
            if (b >= Version_Behavior_2)
            {
                mGoalMgr.Deserialize(r);
            }
            if (b >= Version_Behavior_3)
            {
                DeserializeItem(r);
            }
        }
        public Transform AiTargetTrans
        {
            get;
            set;
        }
        /// <summary>
        /// Looks up the Actor on the target at each call; a destroyed Transform counts as false in
        /// Unity's bool conversion and yields null.
        /// </summary>
        public Actor AiTargetActor
        {
            get
            {
                return AiTargetTrans ? AiTargetTrans.GetComponent<Actor>() : null;
            }
        }
        public Vector3 BornPos
        {
            get;
            set;
        }
        public Vector3 BornPosIgnoreY
        {
            get
            {
                Vector3 v = BornPos;
                v.y = transform.position.y;
                return v;
            }
        }
        public Vector3 BornRotation
        {
            get;
            set;
        }
        /// <summary>
        /// Empty event names and a missing tree are ignored; the generic overloads below follow the
        /// same rule.
        /// </summary>
        public void SendBehaviorEvent(string type)
        {
            if (mBehavior != null && !string.IsNullOrEmpty(type))
            {
                mBehavior.SendEvent(type);
            }
        }
        public void SendBehaviorEvent<T>(string type, T arg1)
        {
            if (mBehavior != null && !string.IsNullOrEmpty(type))
            {
                mBehavior.SendEvent<T>(type, arg1);
            }
        }
        public void SendBehaviorEvent<T, U>(string type, T arg1, U arg2)
        {
            if (mBehavior != null && !string.IsNullOrEmpty(type))
            {
                mBehavior.SendEvent<T, U>(type, arg1, arg2);
            }
        }
        public void SendBehaviorEvent<T, U, V>(string type, T arg1, U arg2, V arg3)
        {
            if (mBehavior != null && !string.IsNullOrEmpty(type))
            {
                mBehavior.SendEvent<T, U, V>(type, arg1, arg2, arg3);
            }
        }
        public void AddItemObject(ItemObject itemObject)
        {
            if (itemObject != null)
            {
                mItems.Add(itemObject);
            }
        }
        public void AddItemObject(ItemObject[] itemObjects)
        {
            if (itemObjects != null && itemObjects.Length > 0)
            {
                mItems.AddRange(itemObjects);
            }
        }
        public void AddItemObject(List<ItemObject> itemObjects)
        {
            if (itemObjects != null && itemObjects.Count > 0)
            {
                mItems.AddRange(itemObjects);
            }
        }
        public bool HasItem()
        {
            return mItems.Count > 0;
        }
        /// <summary>
        /// Hands over all items and empties the list; returns null, not an empty list, when there
        /// are none.
        /// </summary>
        public List<ItemObject> FetchItemObjects()
        {
            List<ItemObject> items = null;
            if (mItems != null && mItems.Count > 0)
            {
                items = new List<ItemObject>(mItems);
                mItems.Clear();
            }
            return items;
        }
        public void AddGoal(GoalType type, string groupName, Fenbemex.GameDateTime start, Fenbemex.GameDateTime end, object[] args)
        {
            mGoalMgr.AddGoal(GoalFactory.Create(type, groupName, start, end, args));
        }
        /// <summary>
        /// Adds the goal from miss editor.
        /// </summary>
        /// <param name="type">Type.</param>
        /// <param name="groupName">Group name.</param>
        /// <param name="start">Start.</param>
        /// <param name="end">End.</param>
        /// <param name="args">Arguments. string type only for Mission Editor</param>
        public void AddGoalFromMissEditor(GoalType type, string groupName, Fenbemex.GameDateTime start, Fenbemex.GameDateTime end, string[] args)
        {
            mGoalMgr.AddGoal(GoalFactory.CreateFromMissionEditor(type, groupName, start, end, args));
        }
        public Goal GetGoal()
        {
            return mGoalMgr.GetGoal();
        }
        public bool IsNeed(Goal goal)
        {
            return mGoalMgr.IsNeed(goal);
        }
        public GoalState DoGoal(Goal goal)
        {
            return mGoalMgr.DoGoal(goal, false);
        }
        private void OnNewDay()
        {
            mGoalMgr.OnNewDay();
        }
        /// <summary>
        /// Write order: position, rotation as Euler angles, level data only for an ExpLevel, hp, cp
        /// and vp, voice line id, base faction, modifier count and modifiers, then the AI block.
        /// Deserialize reads in the same order.
        /// </summary>
        public void Serialize(BinaryWriter w)
        {
            IO.WriteVector3(w, gamePos);
            IO.WriteVector3(w, gameRot.eulerAngles);
            ExpLevel level = mLevel as ExpLevel;
            if (level != null)
            {
                level.Serialize(w);
            }
            for (int i = 0; i < (int)EType.Max; ++i)
            {
                w.Write(Get((EType)i));
            }
            IO.WriteInt32(VoiceLineId, w);
            w.Write(mfactionId);
            w.Write(mfactionModifiers.Count);
            for (int i = 0; i < mfactionModifiers.Count; i++)
            {
                w.Write(mfactionModifiers[i]);
            }
            SerializeAi(w);

        }
        /// <summary>
        /// Position is raised by 0.2 on load. The level is restored and its attribute row applied
        /// before the values are set, so hp, cp and vp are clamped against the loaded level's
        /// maxima. The voice line id is read only from archive 11 on, and modifier factions are
        /// appended to any already present.
        /// </summary>
        public void Deserialize(BinaryReader r)
        {
            Vector3 pos = IO.ReadVector3(r) + Vector3.up * 0.2f;
            Vector3 rotation = IO.ReadVector3(r);
            gamePos = pos;
            gameRot = Quaternion.Euler(rotation);
            ExpLevel level = mLevel as ExpLevel;
            if (level != null)
            {
                level.Deserialize(r);
            }
            SetAttrRow(LevelValue);
            for (int i = 0; i < (int)EType.Max; ++i)
            {
                Set((EType)i, r.ReadSingle());
            }
            if (Singleton<ArchiveNs.Archive>.Self.Version >= 11)
            {
                VoiceLineId = IO.ReadInt32(r);
            }
            mfactionId = r.ReadInt32();
            int count = r.ReadInt32();
            for (int i = 0; i < count; i++)
                AddModifierFaction(r.ReadInt32());
            DeserializeAi(r);
        }
        /// <summary>
        /// Mounted objects follow every visibility change, and all of them are destroyed when the
        /// player wakes up.
        /// </summary>
        private void InitMount()
        {
            VisileEventor += vc =>
            {
                for (int i = 0; i < mMountObjList.Count; i++)
                {
                    mMountObjList[i].SetActive(Visible);
                }
            };
            Module<SleepModule>.Self.PlayerWakeUpBeforeArchiveEvent += OnPlayerWakeUp;
        }
        private void DestroyMount()
        {
            if (Module<SleepModule>.Self != null)
                Module<SleepModule>.Self.PlayerWakeUpBeforeArchiveEvent -= OnPlayerWakeUp;
        }
        /// <summary>
        /// Destroys every mount and empties the list, so mounts last only until the next wake-up.
        /// </summary>
        private void OnPlayerWakeUp()
        {
            for(int i=0;i< mMountObjList.Count;i++)
            {
                mMountObjList[i].Destroy();
            }
            mMountObjList.Clear();
        }
        /// <summary>
        /// Loads the prefab and finds the bone by name; if either cannot be found nothing happens.
        /// An existing mount of the same path on the same bone is replaced, and the new object
        /// takes the actor's layer and current visibility.
        /// </summary>
        public GameObject Attach(string resPath, string boneName)
        {
            GameObject source = Resources.Load<GameObject>(resPath);
            Transform bone = Cyrivan.GameUtilsNs.Utils.GetChild(transform, boneName);
            if (source != null && bone != null)
            {
                Detach(resPath, boneName);
                GameObject obj = Instantiate(source);
                obj.transform.parent = bone;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localEulerAngles = Vector3.zero;
                obj.SetActive(Visible);
                GameUtils.SetLayer(obj, gameObject.layer, true);
                mMountObjList.Add(new MountObject(resPath, boneName, obj));
            }
            return null;
        }
        /// <summary>
        /// Removes every mount of that path on any bone; walking backwards keeps the remaining
        /// indices valid while entries are removed.
        /// </summary>
        public void Detach(string resPath)
        {
            for (int i = mMountObjList.Count - 1; i >= 0; i--)
            {
                if (mMountObjList[i].Match(resPath))
                {
                    mMountObjList[i].Destroy();
                    mMountObjList.RemoveAt(i);
                }
            }
        }
        public void Detach(string resPath, string boneName)
        {
            for (int i = mMountObjList.Count - 1; i >= 0; i--)
            {
                if (mMountObjList[i].Match(resPath, boneName))
                {
                    mMountObjList[i].Destroy();
                    mMountObjList.RemoveAt(i);
                }
            }
        }
        /// <summary>
        /// Moves the matching mount found last in the list to the new bone without reloading it;
        /// nothing happens if the new bone cannot be found. The entry is stored again under the
        /// original boneName, so later Detach and Reattach calls still match by boneName.
        /// </summary>
        public void Reattach(string resPath, string boneName, string boneNameNew)
        {
            Transform bone = Cyrivan.GameUtilsNs.Utils.GetChild(transform, boneNameNew);
            if (bone != null)
            {
                GameObject obj = null;
                for (int i = mMountObjList.Count - 1; i >= 0; i--)
                {
                    if (mMountObjList[i].Match(resPath, boneName))
                    {
                        obj = mMountObjList[i].obj;
                        mMountObjList.RemoveAt(i);
                        break;
                    }
                }
                if (obj != null)
                {
                    obj.transform.parent = bone;
                    obj.transform.localPosition = Vector3.zero;
                    obj.transform.localEulerAngles = Vector3.zero;
                    obj.SetActive(Visible);
                    mMountObjList.Add(new MountObject(resPath, boneName, obj));
                }
            }
        }
        public void SetMinHp(float value)
        {
            minHpValue = value;
        }
        /// <summary>
        /// Outside active gameplay, when GameFlag.Gaming is false, every actor counts as
        /// invincible, so HpChange and negative buff ticks do nothing.
        /// </summary>
        public bool Invincible
        {
            get
            {
                if (!Singleton<GameFlagNs.GameFlag>.Instance.Gaming)
                {
                    return true;
                }
                return attribute.Data.Invincible;
            }
        }
        AttrData constAttr
        {
            get
            {
                return mAttribute.Data;
            }
        }
        public float hp
        {
            get
            {
                return Get(EType.Hp);
            }
            set
            {
                Set(EType.Hp, value);
            }
        }
        public int intHp
        {
            get
            {
                return (int)hp;
            }
        }
        public float hpPercent
        {
            get
            {
                return hp / constAttr.HpMax;
            }
        }
        public float cp
        {
            get
            {
                return Get(EType.Cp);
            }
            set
            {
                Set(EType.Cp, value);
            }
        }
        public float cpPercent
        {
            get
            {
                return cp / constAttr.CpMax;
            }
        }
        public int intCp
        {
            get
            {
                return (int)cp;
            }
        }
        public float Vp
        {
            get
            {
                return Get(EType.Vp);
            }
            set
            {
                Set(EType.Vp, value);
            }
        }
        public int IntVp
        {
            get
            {
                return (int)Vp;
            }
        }
        public float VpPercent
        {
            get
            {
                return Vp / constAttr.VpMax;
            }
        }
        /// <summary>
        /// Writes without ValidateValue, so a rate above 1 leaves the value above its maximum until
        /// the next Set or attribute change clamps it.
        /// </summary>
        public void SetHpAsMax(float rate = 1.0f)
        {
            InternalSet(EType.Hp, constAttr.HpMax * rate);
        }
        public void SetCpAsMax(float rate = 1.0f)
        {
            InternalSet(EType.Cp, constAttr.CpMax * rate);
        }
        public void SetVpAsMax(float rate = 1.0f)
        {
            InternalSet(EType.Vp, constAttr.VpMax * rate);
        }
        public float Get(EType type)
        {
            return attrValues[(int)type];
        }
        /// <summary>
        /// Set any attribute's value then valid all value
        /// </summary>
        private void ValidateValue()
        {
            // Hp goes into [floor, HpMax], where the floor is minHpValue clamped into [0, HpMax];
            // cp and vp go into [0, max]. Example: HpMax 100 and minHpValue 150 give a floor of
            // 100, so hp is pinned at 100.
            float val = Get(EType.Hp);
            float minHp = Mathf.Clamp(minHpValue, 0f, constAttr.HpMax);
            val = Mathf.Clamp(val, minHp, constAttr.HpMax);
            InternalSet(EType.Hp, val);
            val = Get(EType.Cp);
            val = Mathf.Clamp(val, 0f, constAttr.CpMax);
            InternalSet(EType.Cp, val);
            val = Get(EType.Vp);
            val = Mathf.Clamp(val, 0f, constAttr.VpMax);
            InternalSet(EType.Vp, val);
        }
        /// <summary>
        /// Change attribute value by percent, after the max values have changed.
        /// </summary>
        /// <param name="old">Old.</param>
        private void ChangeValueByPercent(AttrData old)
        {
            // Keeps hp and cp at the same fraction of their maxima. Example: hp 50 of an old HpMax
            // 100 with a new HpMax 200 becomes 100. Vp is not rescaled, only clamped by
            // ValidateValue.
            float val = Get(EType.Hp);
            val *= constAttr.HpMax / old.HpMax;
            InternalSet(EType.Hp, val);
            val = Get(EType.Cp);
            val *= constAttr.CpMax / old.CpMax;
            InternalSet(EType.Cp, val);
            val = Get(EType.Vp);
            ValidateValue();
        }

        private void InternalSet(EType type, float value)
        {
            attrValues[(int)type] = value;
        }
        public void Set(EType type, float value)
        {
            InternalSet(type, value);
            ValidateValue();
        }
        public static void TravelAttr(Action<EType> cb)
        {
            for (int i = 0; i < (int)EType.Max; ++i)
            {
                cb((EType)i);
            }
        }
        public void AddAttrModifier(AttrModifier m)
        {
            mAttribute.AddModifier(m);
        }
        public bool RemoveAttrModifier(AttrModifier m)
        {
            return mAttribute.RemoveModifier(m);
        }
        /// <summary>
        /// Needs a CharacterController on this object; the radius is read once and cached.
        /// </summary>
        public float GetBoundRadius()
        {
            if (c == null)
            {
                c = GetComponent<CharacterController>();
                radius = c.radius;
            }
            return radius;
        }
        public ClashTarget ClashTarget
        {
            get
            {
                return target;
            }
        }
        /// <summary>
        /// Makes this actor the faction provider for its clash target and detector and the observer
        /// of its actor clash detector, which starts switched off and is toggled by skills through
        /// ActivateClashDetector.
        /// </summary>
        private void InitClashDetector()
        {
            target = GetComponentInChildren<ClashTarget>();
            actorClashDetector = GetComponentInChildren<ActorClashDetector>(true);
            clashDetector = GetComponentInChildren<ClashDetector>();
            if (target != null)
            {
                target.SetFactionProvider(this);
            }
            if (clashDetector != null)
            {
                clashDetector.SetFactionProvider(this);
            }
            if (actorClashDetector != null)
            {
                actorClashDetector.SetObserver(this);
                actorClashDetector.SetActive(false);
            }
        }
        public void ActivateClashDetector(bool value)
        {
            if (actorClashDetector != null)
                actorClashDetector.SetActive(value);
        }
        /// <summary>
        /// Acts only while a skill runs. The hit actor is ignored when it is this actor, dead or
        /// dodging; otherwise it becomes the skill's single receiver for this detection.
        /// </summary>
        void IClashObserver.OnClashDetected(ClashTarget t, HitResult r)
        {
            if (curSkill == null)
            {
                return;
            }
            Actor act = t.GetComponentInParent<Actor>();
            if (act == null || act == this || !act.alive || act.Rolling())
            {
                return;
            }
            //Part rate
            float partRate = 1f;
            // A ClashPartInfo on the hit transform scales the damage by its dmgRatio; without one
            // the ratio stays 1.
            ClashPartInfo partInfo = null;
            if (r.hitTrans != null) partInfo = r.hitTrans.GetComponent<ClashPartInfo>();
            if (partInfo != null) partRate = partInfo.dmgRatio;
            //do clash
            ReceiverItem receiver = new ReceiverItem();
            receiver.hitInfo = r;
            receiver.receiver = act;
            receiver.dmgRatio = partRate;
            curSkill.SetClashReceiver(new ReceiverItem[] { receiver });
        }
        int IFactionProvider.GetFaction()
        {
            return factionId;
        }
        /// <summary>
        /// Returns false with no effect only when the item is not food, or when hp is full or not
        /// raised, cp is full or not raised, and both buff lists are null. Otherwise percent and
        /// flat gains are multiplied by scale and clamped by Set. Example: HpMax 200, hpPercent 0.1
        /// and HpValue 5 with scale 2 add 40, then 10.
        /// </summary>
        public bool Eat(ItemObject item, float scale = 1f, float buffScale = 1f, bool showTip = false)
        {
            ItemFoodCmpt food = item.GetComponent<ItemFoodCmpt>();
            if (food == null)
            {
                return false;
            }
            if (hpPercent == 1.0f || (food.hpPercent == 0f && food.HpValue == 0))
            {
                if (cpPercent == 1.0f || (food.cpPercent == 0f && food.CpValue == 0))
                {
                    if (food.cancelBuffIds == null && food.buffIds == null)
                    {
                        return false;
                    }
                }
            }
            // Add hp/cp
            {
                float old = hp;
                hp += food.hpPercent * attribute.Data.HpMax * scale;
                hp += food.HpValue * scale;
                // The tip shows the gain after clamping, so it reads +15 when 50 was offered but
                // only 15 hp were missing.
                if (showTip && Mathf.Abs(old - hp) > float.Epsilon)
                {
                    Singleton<TipsMgr>.Instance.Send(TextMgr.GetStr(100307) + "  +" + (int)(hp - old), TipsType.Simple, "背包");
                }
            }
            {
                float old = cp;
                cp += food.cpPercent * attribute.Data.CpMax * scale;
                cp += food.CpValue * scale;
                if (showTip && Mathf.Abs(old - cp) > float.Epsilon)
                {
                    Singleton<TipsMgr>.Instance.Send(TextMgr.GetStr(100308) + "  +" + (int)(cp - old), TipsType.Simple, "背包");
                }
            }
            // Remove buff
            if (food.cancelBuffIds != null)
            {
                for (int i = 0; i < food.cancelBuffIds.Length; ++i)
                {
                    var item2 = buff.Find(food.cancelBuffIds[i]);
                    if (item2 != null)
                        buff.RemoveBuff(item2);
                }
            }
            // Add buff
            if (food.buffIds != null)
            {
                for (int i = 0; i < food.buffIds.Length; ++i)
                {
                    var b = Singleton<BuffNs.Factory>.Instance.Create(food.buffIds[i]);
                    TimedBuffItem bb = b as TimedBuffItem;
                    // A timed buff's duration is increased by the value the feature module returns
                    // for that duration before the buff is added; AddBuff does nothing for a dead
                    // actor.
                    if (bb != null)
                    {
                        bb.Time += Module<FeatureNs.FeatureModule>.Self.ModifyFloat(FeatureNs.FeatureType.EatBuffTime, bb.Time);
                    }
                    if (b != null)
                        AddBuff(b);
                }
            }
            return true;
        }
        public ActorEquip Equip
        {
            get
            {
                return equip;
            }
        }
        public void SetEquipInfo(string[] equipAppearUnits)
        {
            if (equip == null)
            {
                return;
            }
            equip.SetEquipAppearUnits(equipAppearUnits);
        }
        public void SetNudeSkin(AppearPartEnum part, string unit)
        {
            equip.SetNudeAppearUnit(part, unit);
        }
        public void ApplyCloth(bool showHat)
        {
            if (equip == null)
            {
                return;
            }
            equip.ApplyCloth(null, showHat);
        }

        /// <summary>
        /// Clone Actors appear on the specified object.Ignore the original object renderer
        /// </summary>
        /// <returns></returns>
        /// <param name="target"></param>
        /// <param name="forceClone">If set to <c>true</c> force clone.</param>
        public GameObject CloneAppear(GameObject target, bool forceClone = false)
        {
            // With an ActorEquip and no forceClone, the target's own skinned mesh is destroyed and
            // the equipment puts this look onto it, returning target. Otherwise a copy of
            // modelRoot with its scripts cleared is placed under the target's parent at the
            // target's transform and returned.
            ActorEquip equip = GetComponent<ActorEquip>();
            if (equip != null && !forceClone)
            {
                var sm = target.GetComponentInChildren<SkinnedMeshRenderer>();
                if (sm != null)
                {
                    DestroyImmediate(sm);
                }
                equip.CloneAppear(target);
                return target;
            }

            GameObject model = Instantiate(modelRoot);
            model.ClearMono(null);
            model.transform.parent = target.transform.parent;
            model.gameObject.transform.position = target.transform.position;
            model.transform.rotation = target.transform.rotation;
            model.transform.localScale = target.transform.localScale;
            return model;
        }
        public void SetDynamicExpression(string newExpression, ExpressionBlendType blendType, ExpressionPlayMode mode = ExpressionPlayMode.Once)
        {
            SetExpression(newExpression, ExpressionLayer.DynamicFace, mode, blendType);
        }
        /// <summary>
        /// Ignored without a skinned mesh or for the Max layer. An empty name logs an error but
        /// still passes null data on, which fades or resets the layer's current expression
        /// according to blendType.
        /// </summary>
        public void SetExpression(string newExpression, ExpressionLayer layer, ExpressionPlayMode playMode = ExpressionPlayMode.Hold, ExpressionBlendType blendType = ExpressionBlendType.PreImmediately_NewInCurve)
        {
            if (skinnedMeshRenderer == null)
                return;

            if (layer == ExpressionLayer.Max)
            {
                Debug.LogWarningFormat("<color=purple>不可以使用ExpressionLayer.Max播放表情</color>");
                return;
            }

            ExpressionBlendData newData = null;
            if (!string.IsNullOrEmpty(newExpression))
                newData = ExpressionSetting.instance.GetDataByName(newExpression);
            else
                Debug.LogErrorFormat("newExpression不能IsNullOrEmpty");

            if (!ExpressionLayerBlendDataDic.ContainsKey(layer))
                ExpressionLayerBlendDataDic.Add(layer, new ExpressionLayerBlendData(skinnedMeshRenderer, this));

            ExpressionLayerBlendDataDic[layer].SetExpression(newData, playMode, blendType);
        }
        /// <summary>
        /// ExpressionLayer.Max stops every layer; a layer that has never played anything is
        /// skipped.
        /// </summary>
        public void StopExpression(bool immediately, ExpressionLayer layer = ExpressionLayer.Max)
        {
            if (layer == ExpressionLayer.Max)
            {
                foreach (var item in ExpressionLayerBlendDataDic)
                {
                    item.Value.StopExpression(immediately);
                }
            }
            else if (ExpressionLayerBlendDataDic.ContainsKey(layer))
            {
                ExpressionLayerBlendDataDic[layer].StopExpression(immediately);
            }
        }
        public bool IsSupport(string newExpression)
        {
            if (skinnedMeshRenderer == null)
                return false;

            var data = ExpressionSetting.instance.GetDataByName(newExpression);
            return data != null && data.IsSupport(skinnedMeshRenderer);
        }
        private void DelayRemoveRegion()
        {
            mCurRegion = null;
        }
        /// <summary>
        /// Keeps the region for 0.8 s, after which a name-based Invoke of DelayRemoveRegion clears
        /// it.
        /// </summary>
        void ISkillCastable.SetRegion(Region region)
        {
            mCurRegion = region;
            Invoke("DelayRemoveRegion", 0.8f);
        }
        /// <summary>
        /// Blends one layer between a previous and a current expression. Each blend type names how
        /// the old one leaves, Pre: OutCurve fade or Immediately, and how the new one enters, New:
        /// InCurve or Immediately. One coroutine is tracked in curCoroutine, and outCurveEndAction
        /// chains the next step after a fade-out finishes.
        /// </summary>
        public class ExpressionLayerBlendData
        {
            public bool ExpressionIsBlending
            {
                get;
                private set;
            }
            private ExpressionBlendData preData;
            private ExpressionBlendData curData;
            private ExpressionPlayMode playMode;
            private ExpressionBlendType blendType;

            /// <summary>
            /// Run by OutExpression when a fade finishes instead of simply clearing
            /// ExpressionIsBlending; SetExpression and StopExpression overwrite it, so a chain from
            /// an earlier request does not run.
            /// </summary>
            private Action outCurveEndAction;
            private Coroutine curCoroutine;

            private SkinnedMeshRenderer skinnedMeshRenderer;
            private MonoBehaviour behaviour;

            public ExpressionLayerBlendData(SkinnedMeshRenderer skinnedMeshRenderer, MonoBehaviour behaviour)
            {
                this.skinnedMeshRenderer = skinnedMeshRenderer;
                this.behaviour = behaviour;
            }

            public void SetExpression(ExpressionBlendData newData, ExpressionPlayMode playMode, ExpressionBlendType blendType)
            {
                // Two nulls in a row is a no-op. A null newData with existing curData is
                // treated like an unsupported expression below.
                if (newData == null && curData == null)
                    return;

                // A tracked blend still running is stopped first, so its coroutine stops writing
                // blend shapes before the new request.
                if (ExpressionIsBlending && curCoroutine != null)
                {
                    behaviour.StopCoroutine(curCoroutine);
                    ExpressionIsBlending = false;
                }

                preData = curData;
                this.playMode = playMode;
                this.blendType = blendType;
                outCurveEndAction = null;

                // For null or unsupported data, the previous expression is faded or reset
                // according to the Pre part, nothing new plays and a warning is logged.
                if (newData == null || !newData.IsSupport(skinnedMeshRenderer))
                {
                    curData = null;

                    switch (this.blendType)
                    {
                        case ExpressionBlendType.PreOutCurve_NewInCurve:
                        case ExpressionBlendType.PreOutCurve_NewImmediately:
                            if (preData != null)
                            {
                                ExpressionIsBlending = true;
                                curCoroutine = behaviour.StartCoroutine(OutExpression(true));
                                outCurveEndAction = () =>
                                {
                                    outCurveEndAction = null;
                                    preData = null;
                                    curCoroutine = null;
                                    ExpressionIsBlending = false;
                                };
                            }
                            break;
                        case ExpressionBlendType.PreImmediately_NewInCurve:
                        case ExpressionBlendType.PreImmediately_NewImmediately:
                            if (preData != null)
                            {
                                preData.SetToCurvesRightValue(skinnedMeshRenderer, false);
                                preData = null;
                            }
                            curCoroutine = null;
                            ExpressionIsBlending = false;
                            break;
                        default:
                            break;
                    }
                    Debug.LogWarningFormat("[{0}]的SkinnedMeshRenderer不支持播放这个混合表情,因为缺少BlendShapeName", behaviour.gameObject.name);
                    return;
                }

                curData = newData;
                this.blendType = blendType;
                curCoroutine = null;

                // PreImmediately_NewInCurve resets the old shapes and fades in;
                // PreOutCurve_NewImmediately fades out and then snaps to the new expression;
                // PreOutCurve_NewInCurve chains the fade-out into a fade-in;
                // PreImmediately_NewImmediately snaps both.
                switch (this.blendType)
                {
                    case ExpressionBlendType.PreImmediately_NewInCurve:
                        if (preData != null)
                        {
                            preData.SetToCurvesRightValue(skinnedMeshRenderer, false);
                        }
                        curCoroutine = behaviour.StartCoroutine(InExpression());
                        break;
                    case ExpressionBlendType.PreOutCurve_NewImmediately:
                        if (preData != null)
                        {
                            curCoroutine = behaviour.StartCoroutine(OutExpression(true));
                            outCurveEndAction = () =>
                            {
                                outCurveEndAction = null;
                                newData.SetToCurvesRightValue(skinnedMeshRenderer, true);
                                ExpressionIsBlending = false;
                            };
                        }
                        else
                        {
                            newData.SetToCurvesRightValue(skinnedMeshRenderer, true);
                            ExpressionIsBlending = false;
                        }
                        break;
                    case ExpressionBlendType.PreOutCurve_NewInCurve:
                        if (preData != null)
                        {
                            curCoroutine = behaviour.StartCoroutine(OutExpression(true));
                            outCurveEndAction = () =>
                            {
                                outCurveEndAction = null;
                                curCoroutine = behaviour.StartCoroutine(InExpression());
                            };
                        }
                        else
                        {
                            curCoroutine = behaviour.StartCoroutine(InExpression());
                        }
                        break;
                    case ExpressionBlendType.PreImmediately_NewImmediately:
                        if (preData != null)
                        {
                            preData.SetToCurvesRightValue(skinnedMeshRenderer, false);
                        }
                        newData.SetToCurvesRightValue(skinnedMeshRenderer, true);
                        break;
                    default:
                        break;
                }
            }

            /// <summary>
            /// Advances a clock by real elapsed time times InSpeed times timeScale. Example: a 0.02
            /// s frame with InSpeed 1 and timeScale 0.5 adds 0.01. Loop mode wraps the clock past
            /// maxTime, so it runs until stopped; at the end, Hold keeps the final pose and Once
            /// starts a fade-out.
            /// </summary>
            private IEnumerator InExpression()
            {
                ExpressionIsBlending = true;
                float inTime = 0;
                float maxTime = curData.GetInCurveMaxTime();
                float preFrameTime = Time.realtimeSinceStartup;
                while (inTime <= maxTime)
                {
                    preFrameTime = Time.realtimeSinceStartup;
                    curData.SetValueByInCurve(skinnedMeshRenderer, inTime);
                    yield return null;
                    inTime += (Time.realtimeSinceStartup - preFrameTime) * curData.InSpeed * Time.timeScale;
                    if (playMode == ExpressionPlayMode.Loop && inTime > maxTime)
                        inTime -= maxTime;
                }
                curData.SetToCurvesRightValue(skinnedMeshRenderer, true);
                if (playMode == ExpressionPlayMode.Hold)
                {
                    ExpressionIsBlending = false;
                }
                else if (playMode == ExpressionPlayMode.Once)
                {
                    behaviour.StartCoroutine(OutExpression(false));
                }
            }

            /// <summary>
            /// Reads each blend shape's current weight as its start value, so a fade starts
            /// wherever the face is, even partway through a fade-in. It lasts until the time of the
            /// OutCurve's last key on the same clock as InExpression, then resets the shapes and
            /// runs outCurveEndAction or clears ExpressionIsBlending.
            /// </summary>
            private IEnumerator OutExpression(bool isPreData)
            {
                ExpressionIsBlending = true;
                ExpressionBlendData data = isPreData ? preData : curData;
                float outTime = 0;
                float maxTime = data.OutCurve.keys[data.OutCurve.length - 1].time;
                float[] startValues = new float[data.BlendShapeNames.Count];
                for (int i = 0; i < data.BlendShapeNames.Count; i++)
                {
                    int index = skinnedMeshRenderer.sharedMesh.GetBlendShapeIndex(data.BlendShapeNames[i].BlendShapeName);
                    startValues[i] = skinnedMeshRenderer.GetBlendShapeWeight(index);
                }
                float preFrameTime = Time.realtimeSinceStartup;
                while (outTime <= maxTime)
                {
                    preFrameTime = Time.realtimeSinceStartup;
                    data.SetValueByOutCurve(skinnedMeshRenderer, startValues, outTime);
                    yield return null;
                    outTime += (Time.realtimeSinceStartup - preFrameTime) * data.OutSpeed * Time.timeScale;
                }
                data.SetToCurvesRightValue(skinnedMeshRenderer, false);

                if (outCurveEndAction != null)
                {
                    outCurveEndAction();
                }
                else
                {
                    ExpressionIsBlending = false;
                }
            }

            /// <summary>
            /// Immediately resets the current expression's shapes and forgets both expressions;
            /// otherwise starts a fade-out whose end action forgets them. With no current
            /// expression, only the tracked coroutine is stopped.
            /// </summary>
            public void StopExpression(bool immediately)
            {
                if (ExpressionIsBlending && curCoroutine != null)
                    behaviour.StopCoroutine(curCoroutine);

                if (curData != null)
                {
                    if (immediately)
                    {
                        curData.SetToCurvesRightValue(skinnedMeshRenderer, false);
                        ExpressionIsBlending = false;
                        preData = null;
                        curData = null;
                    }
                    else
                    {
                        ExpressionIsBlending = true;
                        curCoroutine = behaviour.StartCoroutine(OutExpression(false));
                        outCurveEndAction = () =>
                        {
                            outCurveEndAction = null;
                            curCoroutine = null;
                            preData = null;
                            curData = null;
                            ExpressionIsBlending = false;
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Moves an actor of the current scenario that is airborne with no Ground or Terrain within
        /// 1000 units below it. Actors in other scenes, grounded actors and actors with ground
        /// below are left alone.
        /// </summary>
        private void ResetPosInCurScene()
        {
            if (string.IsNullOrEmpty(SceneName))
                return;
            if (SceneName != Module<ScenarioNs.ScenarioModule>.Self.CurrentScenarioName)
                return;
            if (IsGround())
                return;
            Vector3 cenPos = GetChacraterControllerBottom();
            // Mask with the Ground and Terrain layer bits set.
            int raycastLayer = 1 << Layers.Ground | 1 << Layers.Terrain;
            if (Physics.Raycast(cenPos, Vector3.down, RayMaxDistance, raycastLayer))
                return;
            Debug.LogError("<color=aqua>actor " + actorName + " is under ground:" + gamePos + ", will save it.</color>", gameObject);
            RaycastHit hit;
            // The second try casts from 2000 units above the controller bottom down 2001 units, so
            // ground above the actor is found too; the bottom is then placed 0.1 above the hit
            // point.
            if (Physics.Raycast(cenPos + Vector3.up * RayMaxDistance * 2f, Vector3.down, out hit, RayMaxDistance * 2f + 1f, raycastLayer))
            {
                SetChacraterControllerBottom(hit.point + Vector3.up * 0.1f);
                Debug.LogError("<color=green>actor " + actorName + " is saved to ground:" + gamePos + ". </color>", gameObject);
            }
            else
            {
                Debug.LogError("<color=red>actor " + actorName + " save fail. </color>", gameObject);
                GameConfigNs.SceneConfig scene = Cyrivan.ModuleNs.Module<GameConfigModule>.Self.GameConfig.GetScene(SceneName);
                if (scene == null)
                {
                    Debug.LogError("<color=red>cant find actor " + actorName + "'s scene:" + SceneName + " </color>", gameObject);
                }
                else
                {
                    // Last resort: a main scene keeps x and z at height 500, any other scene uses
                    // the first portal entry raised by 2.5.
                    Vector3 pos = cenPos;
                    pos.y = 500f;
                    if (!scene.isMainScene)
                    {
                        pos = scene.PortalIn[0].pos + Vector3.up * 2.5f;
                    }
                    SetChacraterControllerBottom(pos);
                    Debug.LogError("<color=green>actor:" + actorName + " final reset to:" + gamePos + ". </color>", gameObject);
                }
            }
        }
        /// <summary>
        /// Example: center (0, 1, 0), height 2 and skinWidth 0.08 give (0, -0.08, 0), just below
        /// the transform origin.
        /// </summary>
        private Vector3 ChacraterControllerBottomOffset
        {
            get
            {
                return mCc.center + (mCc.height / 2f + mCc.skinWidth) * Vector3.down;
            }
        }
        private void SetChacraterControllerBottom(Vector3 pos)
        {
            SetPosInternal(pos - ChacraterControllerBottomOffset);
        }
        private Vector3 GetChacraterControllerBottom()
        {
            return transform.position + ChacraterControllerBottomOffset;
        }
        public Vector3 Forward
        {
            get
            {
                return transform.forward;
            }
        }
        public ActorMotor motor
        {
            get
            {
                return mMotor;
            }
        }
        public AnimController animCtrl
        {
            get
            {
                return mAnim;
            }
        }
        public Pathfinder Pathfinder
        {
            get
            {
                return mPathfinder;
            }
        }
        public ActorSensor Sensor
        {
            get
            {
                return mSensor;
            }
            set
            {
                mSensor = value;
            }
        }
        public bool HaveGravity
        {
            get
            {
                if (mMotor == null)
                {
                    return false;
                }
                return mMotor.HaveGravity;
            }
        }
        public void AddGravityEffector(IHaveGravity h)
        {
            if (mMotor == null)
            {
                return;
            }
            mMotor.AddGravityEffector(h);
        }
        public void RefreshGravity()
        {
            if (mMotor == null)
            {
                return;
            }
            mMotor.RefreshGravity();
        }
        public void RemoveGravityEffector(IHaveGravity h)
        {
            if (mMotor == null)
            {
                return;
            }
            mMotor.RemoveGravityEffector(h);
        }
        /// <summary>
        /// Skipped when haveAnim is false, leaving mMotor and mAnim null. A motor is added only
        /// when a CharacterController exists, with walkSpeed and runSpeed as its min and max; an
        /// AnimController is added if none is present. It reads mCc, so Awake assigns that first.
        /// </summary>
        private void InitMotor()
        {
            if (!haveAnim)
            {
                return;
            }
            mMotor = GetComponent<ActorMotor>();
            if (mMotor == null && mCc != null)
            {
                mMotor = gameObject.AddComponent<ActorMotor>();
                mMotor.minSpeed = walkSpeed;
                mMotor.maxSpeed = runSpeed;
            }

            if (mMotor != null)
            {
                mMotor.AddEventListener(this);
                mMotor.SetHandler(this);
            }

            mAnim = GetComponent<AnimController>();
            if (mAnim == null)
            {
                mAnim = gameObject.AddComponent<AnimController>();
            }
        }
        /// <summary>
        /// Actors without a motor count as grounded.
        /// </summary>
        public bool IsGround()
        {
            return mMotor == null ? true : mMotor.OnGround;
        }
        public MoveMode GetMoveMode()
        {
            return actMgr.GetAction<ACTMove>(ACType.Move).MoveMode;
        }
        public void SetFloat(string str, float val)
        {
            if (mAnim != null && !string.IsNullOrEmpty(str))
            {
                mAnim.SetFloat(str, val);
            }
        }
        public float GetFloat(string str)
        {
            if (mAnim != null && !string.IsNullOrEmpty(str))
            {
                return mAnim.GetFloat(str);
            }
            return 0;
        }
        public void SetInteger(string str, int val)
        {
            if (mAnim != null && !string.IsNullOrEmpty(str))
            {
                mAnim.SetInteger(str, val);
            }
        }
        public int GetInteger(string str)
        {
            if (mAnim != null && !string.IsNullOrEmpty(str))
            {
                return mAnim.GetInteger(str);
            }
            return 0;
        }
        public void SetBool(string str, bool val)
        {
            if (mAnim != null && !string.IsNullOrEmpty(str))
            {
                mAnim.SetBool(str, val);
            }
        }
        /// <summary>
        /// Unlike the other accessors, this checks that the parameter exists and returns false
        /// rather than asking the animator for an unknown bool.
        /// </summary>
        public bool GetBool(string str)
        {
            if (mAnim != null && !string.IsNullOrEmpty(str) && ContainsAnimParameter(str))
            {
                return mAnim.GetBool(str);
            }
            return false;
        }
        public void SetTrigger(string str)
        {
            if (mAnim != null && !string.IsNullOrEmpty(str))
            {
                mAnim.SetTrigger(str);
            }
        }
        public void ResetTrigger(string str)
        {
            if (mAnim != null && !string.IsNullOrEmpty(str))
            {
                mAnim.ResetTrigger(str);
            }
        }
        public bool IsAnimTag(string tagName)
        {
            if (mAnim != null && !string.IsNullOrEmpty(tagName))
            {
                return mAnim.IsTag(tagName);
            }
            return false;
        }
        public bool IsAnimNextTag(string tagName)
        {
            if (mAnim != null && !string.IsNullOrEmpty(tagName))
            {
                return mAnim.IsNextTag(tagName);
            }
            return false;
        }
        public bool IsAnimTransition()
        {
            if (mAnim != null)
            {
                return mAnim.IsTransition();
            }
            return false;
        }
        public bool IsAnimTransitionTag(string tagName)
        {
            if (mAnim != null && !string.IsNullOrEmpty(tagName))
            {
                return mAnim.IsTransitionTag(tagName);
            }
            return false;
        }
        public bool ContainsAnimParameter(string name)
        {
            if (mAnim != null && !string.IsNullOrEmpty(name))
            {
                return mAnim.ContainsParameter(name);
            }
            return false;
        }
        public int GetAnimParameterType(string name)
        {
            if (mAnim != null && !string.IsNullOrEmpty(name))
            {
                return mAnim.GetParameterType(name);
            }
            return -1;
        }
        public AnimatorControllerParameter GetAnimParameter(string name)
        {
            if (mAnim != null && !string.IsNullOrEmpty(name))
            {
                return mAnim.GetParameter(name);
            }
            return null;
        }
        public AnimatorControllerParameter[] GetAnimParameters(string name)
        {
            if (mAnim != null && !string.IsNullOrEmpty(name))
            {
                return mAnim.GetParameters(name);
            }
            return null;
        }
        /// <summary>
        /// Defaults to true when there is no animation controller.
        /// </summary>
        public bool GetAnimInterrupt(int i, int j)
        {
            return mAnim != null ? mAnim.GetInterrupt(i, j) : true;
        }
        public void ResetAnimator()
        {
            if (mAnim != null)
            {
                mAnim.ResetAnimator();
            }
        }
        public void AddSensorLock(object obj)
        {
            if (mSensor != null)
            {
                mSensor.AddLock(obj);
            }
        }
        public void RemoveSensorLock(object obj)
        {
            if (mSensor != null)
            {
                mSensor.RemoveLock(obj);
            }
        }
        /// <summary>
        /// Forwards animation event strings to the running skill; ignored when no skill is running.
        /// </summary>
        void IMotorObserver.OnAnimMsg(string str)
        {
            if (curSkill == null)
            {
                return;
            }
            curSkill.SetAnimEvent(str);
        }
        /// <summary>
        /// A fall of more than 30 units kills the actor through Kill, so death follows at the next
        /// MonitorAttr.
        /// </summary>
        void IMotorObserver.OnFallDownMsg(float height)
        {
            if (height > 30f)
            {
                Debug.Log(mActorName + "\t Fall Down\t" + height);
                Kill();
            }
        }
        /// <summary>
        /// Answers true only for a dead actor.
        /// </summary>
        bool IMotorHandler.CheckOnSlope()
        {
            return !alive;
        }
        bool IMotorHandler.MotionSoundEnable()
        {
            return MotionSoundEnable;
        }
        float IMotorHandler.MakeSoundSpeed()
        {
            return WalkSpeed;
        }
        public Vector3 Velocity
        {
            get
            {
                return mMotor.Velocity;
            }
        }
        /// <summary>
        /// When nothing is assigned, the first Animator's object is used and its whole subtree is
        /// moved to layer 13.
        /// </summary>
        public GameObject modelRoot
        {
            get
            {
                if (m_modelRoot == null)
                {
                    m_modelRoot = GetComponentInChildren<Animator>().gameObject;
                    GameUtils.SetAllChildLayer(m_modelRoot.transform, 13, false);
                }
                return m_modelRoot;
            }
        }
        public Vector3 gamePos
        {
            get
            {
                return transform.position;
            }
            set
            {
                SetPosInternal(value);
            }
        }
        private void SetPosInternal(Vector3 pos)
        {
            transform.position = pos;
        }
        public Quaternion gameRot
        {
            get
            {
                return transform.rotation;
            }
            set
            {
                transform.rotation = value;
            }
        }
        private void ApplyCollider()
        {
            if (mCc != null)
            {
                mCc.enabled = HasCollider;
            }
            else
            {
                Debug.LogError("no collider found", gameObject);
            }
        }
        public bool HasCollider
        {
            get
            {
                return colliderLockers.Result;
            }
        }
        /// <summary>
        /// The controller is switched only when the combined result changes. Example: adding one
        /// false locker turns it off, a second changes nothing, and removing one of the two keeps
        /// it off.
        /// </summary>
        public void AddColliderLocker(BoolLogic.IValue v)
        {
            bool old = HasCollider;
            colliderLockers.Add(v);
            DoCollider(old);
        }
        /// <summary>
        /// Re-evaluates lockers whose values may have changed since they were added, then applies a
        /// flip if there is one.
        /// </summary>
        public void CheckCollider()
        {
            bool old = HasCollider;
            colliderLockers.Evaluate();
            DoCollider(old);
        }
        public bool RemoveColliderLocker(BoolLogic.IValue v)
        {
            bool old = HasCollider;
            bool b = colliderLockers.Remove(v);
            DoCollider(old);
            return b;
        }
        private void DoCollider(bool old)
        {
            if (old != HasCollider)
            {
                ApplyCollider();
            }
        }
        public void IgnoreCollision(Collider coll, bool ignore)
        {
            if (mCc != null && coll != null)
            {
                Physics.IgnoreCollision(mCc, coll, ignore);
            }
        }
        public void IgnoreCollision(List<Collider> colliders, bool ignore)
        {
            if (colliders != null && colliders.Count > 0)
            {
                for (int i = 0; i < colliders.Count; ++i)
                {
                    IgnoreCollision(colliders[i], ignore);
                }
            }
        }
        public bool Visible
        {
            get
            {
                return visible.Result;
            }
        }
        public event Action<VisileChange> VisileEventor;
        /// <summary>
        /// Like AddColliderLocker, a change of the combined result updates renderers and mounts and
        /// raises VisileEventor; otherwise nothing happens.
        /// </summary>
        public void AddVisible(BoolLogic.IValue v)
        {
            bool old = Visible;
            visible.Add(v);
            DoVisible(old);
        }
        public void CheckVisible()
        {
            bool old = Visible;
            visible.Evaluate();
            DoVisible(old);
        }
        public bool RemoveVisible(BoolLogic.IValue v)
        {
            bool old = Visible;
            bool b = visible.Remove(v);
            DoVisible(old);
            return b;
        }
        private void DoVisible(bool old)
        {
            if (old != Visible)
            {
                ApplyVisible();
                if (VisileEventor != null)
                {
                    VisileEventor(new VisileChange { actor = this });
                }
            }
        }
        /// <summary>
        /// Switches every renderer under modelRoot, inactive ones included. On becoming visible,
        /// collisions are ignored again against the collider lists that IgnoreCollider offers for
        /// tags this actor matches.
        /// </summary>
        private void ApplyVisible()
        {
            Renderer[] renderers = modelRoot.GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < renderers.Length; ++i)
            {
                renderers[i].enabled = Visible;
            }
            if (Visible)
            {
                Action<List<Collider>> action = colliders => IgnoreCollision(colliders, true);
                Predicate<string> condition = tag => ContainTag(tag);
                IgnoreCollider.Traversal(condition, action);
            }
        }
        /// <summary>
        /// First match wins, player before npc before monster, so an actor with several of these
        /// tags gets only the first type.
        /// </summary>
        private void InitActorType()
        {
            if (ContainTag("player"))
            {
                mActorType = EActorType.Player;
            }
            else if (ContainTag("npc"))
            {
                mActorType = EActorType.Npc;
            }
            else if (ContainTag("monster"))
            {
                mActorType = EActorType.Monster;
            }
            else
            {
                mActorType = EActorType.None;
            }
        }
        private EffectPlayer GetEffectPlayer()
        {
            return GetComponent<EffectPlayer>();
        }
        /// <summary>
        /// Returns null while invisible, so hidden actors spawn no effects; otherwise it needs an
        /// EffectPlayer component on this object.
        /// </summary>
        public GameObject PlayEffect(int id, float delayDestroyTime = 0f)
        {
            if (!Visible)
            {
                return null;
            }
            var p = GetEffectPlayer();
            return p.Create(id, delayDestroyTime);
        }
        public bool IsStucking(float stuckTime = 2f)
        {
            return mMotor != null ? mMotor.IsStucking(stuckTime) : false;
        }
        /// <summary>
        /// Bitwise test, so a combined mask such as Player | Npc matches either type, and None
        /// never matches.
        /// </summary>
        public bool IsActorType(EActorType type)
        {
            return (mActorType & type) == 0 ? false : true;
        }
        /// <summary>
        /// Order matters: InitMotor reads mCc, InitSkill and InitActionRunner create the runners
        /// that Update and InitIk use, and AwakeAi creates the queues that the command methods
        /// need.
        /// </summary>
        private void Awake()
        {
            InitModifiers();
            mShooter = GetComponent<ProjectileShooter>();
            equip = GetComponent<ActorEquip>();
            mCc = GetComponent<CharacterController>();
            mPathfinder = GetComponent<Pathfinder>();
            InitMotor();
            InitClashDetector();
            InitSkill();
            InitActionRunner();
            AwakeAi();
            InitMount();
        }
        /// <summary>
        /// The actor type is taken from tags here, before InitIk checks for Npc, and InitAi builds
        /// the tree from the stored path.
        /// </summary>
        private void Start()
        {
            InitActorType();
            InitAi();
            InitIk();
            // A villager's player target: its interact talks to the villager.
            PlayerTarget target = GetComponent<PlayerTarget>();
            if (target != null)
            {
                target.eventor += arg =>
                {
                    if (Module<NpcInstanceNs.NpcInstanceModule>.Self.IsNpc(id)
                        && Module<NpcRepositoryNs.NpcRepository>.Self.CanDoInteract(this, NpcRepositoryNs.InteractType.Talk))
                    {
                        Module<Conversations.ConversationManager>.Self.Talk2Npc(this);
                    }
                };
            }
        }
        /// <summary>
        /// Runs in a fixed order each frame. The death check comes before the skill tick, so a
        /// lethal hit from the previous frame breaks the skill before it advances again. buff.Tick
        /// needs Init to have run.
        /// </summary>
        private void Update()
        {
            ProfilerSample.BeginSample("mFreeze");
            mFreeze.Update(Time.deltaTime);
            ProfilerSample.EndSample();
            ProfilerSample.BeginSample("MonitorAttr");
            MonitorAttr();
            ProfilerSample.EndSample();
            ProfilerSample.BeginSample("buff");
            buff.Tick();
            ProfilerSample.EndSample();
            ProfilerSample.BeginSample("TickSkill");
            TickSkill();
            ProfilerSample.EndSample();
            ProfilerSample.BeginSample("UpdateActionState");
            UpdateActionState();
            ProfilerSample.EndSample();
            ProfilerSample.BeginSample("UpdateIk");
            UpdateIk();
            ProfilerSample.EndSample();
        }
        /// <summary>
        /// Removes the subscriptions and registrations made in Awake and Start and cancels a
        /// pending NPC revival.
        /// </summary>
        private void OnDestroy()
        {
            DestroyMount();
            DestroyAi();
            DestroyIk();
            UnregisterIndicatorAndMap();
            if (reviveRunner != null)
            {
                Singleton<TaskRunner>.Instance.CancelTask(reviveRunner);
            }
        }
        public Vector3 GetBoundCenter()
        {
            return mCc.bounds.center;
        }
        public float GetBoundHeight()
        {
            return mCc.bounds.size.y;
        }
        public float GetHeight()
        {
            return mCc.center.y + (mCc.height * 0.5f);
        }
        /// <summary>
        /// Both the serialized flag and every "Interact" modifier must be true.
        /// </summary>
        public bool CanInteract
        {
            get
            {
                return canInteract && GetResult("Interact");
            }
            set
            {
                canInteract = value;
            }
        }
        /// <summary>
        /// Only the "Interact" entry exists; AddModifier and friends index it directly.
        /// </summary>
        private void InitModifiers()
        {
            mModifiers = new Dictionary<string, BoolLogic>();
            mModifiers["Interact"] = new BoolLogicAnd();
        }
        public void AddModifier(string name, BoolLogic.IValue logic)
        {
            mModifiers[name].Add(logic);
        }
        public void RemoveModifier(string name, BoolLogic.IValue logic)
        {
            mModifiers[name].Remove(logic);
        }
        public bool GetResult(string name)
        {
            return mModifiers[name].Result;
        }
        public Bus bus
        {
            get
            {
                return mBus;
            }
        }
        void IPassenger.SitDown()
        {
        }
        void IPassenger.StandUp()
        {
        }
        void IPassenger.Sync(Vector3 pos, Quaternion rot)
        {
            transform.position = pos;
            transform.rotation = rot;
        }
        void IPassenger.SetBus(Bus bus)
        {
            mBus = bus;
        }

        public Skill curSkill
        {
            get
            {
                return mSkillRunner.curSkill;
            }
        }
        public void BreakCurSkill()
        {
            mSkillRunner.Break();
        }
        private void InitSkill()
        {
            mSkillRunner = new SkillRunner(this);
        }
        private void TickSkill()
        {
            mSkillRunner.Tick(Time.deltaTime);
        }
        public TimeCd GetSkillCd(int skillId)
        {
            return mSkillRunner.GetSkillCd(skillId);
        }
        /// <summary>
        /// Refuses while the hit-freeze cooldown runs, while dizzy, or while another skill runs
        /// unless breakCurrent is true; otherwise the skill runner decides.
        /// </summary>
        public bool CastSkill(int skillId, ISkillReceivable receiver = null, bool breakCurrent = false)
        {
            if (mFreeze.curTime > 0f)
            {
                return false;
            }
            if (attribute.Data.Dizzy)
            {
                return false;
            }
            if (!breakCurrent && curSkill != null)
            {
                return false;
            }
            return mSkillRunner.RunSkill(skillId, this, receiver);
        }
        ISkillEffect ISkillable.GetEffectPlayer()
        {
            return GetEffectPlayer();
        }
        /// <summary>
        /// Ignored when dead or for an empty name. The name "weapon" animates the held equipment;
        /// any other name sets a bool parameter of that name to true, which StopAnimation sets back
        /// to false.
        /// </summary>
        void ISkillable.PlayeAnimation(string animationName)
        {
            if (!alive)
            {
                return;
            }
            if (string.IsNullOrEmpty(animationName))
            {
                return;
            }
            if (animationName != "weapon")
            {
                SetBool(animationName, true);
            }
            else
            {
                AnimateWeapon();
            }
        }
        Vector3 ISkillable.GetPos()
        {
            return transform.position;
        }
        void ISkillable.StopAnimation(string animationName)
        {
            SetBool(animationName, false);
        }
        /// <summary>
        /// The actor is always its own friend; otherwise it is a friend when the faction manager
        /// says its faction does not attack the receiver's faction.
        /// </summary>
        bool ISkillCastable.IsFriend(ISkillReceivable receiver)
        {
            if (object.ReferenceEquals(this, receiver))
            {
                return true;
            }
            int factionId2 = receiver.GetFactionId();
            return !Singleton<Cyrivan.FactionNs.FactionMgr>.Instance.Attack(factionId, factionId2);
        }
        /// <summary>
        /// Builds a new snapshot of attack and critical each time it is asked.
        /// </summary>
        Cyrivan.ClashNs.Clasher ISkillCastable.GetClashClasher()
        {
            return new Cyrivan.ClashNs.Clasher
            {
                atk = attribute.Data.Attack,
                critical = attribute.Data.Critical
            };
        }
        Cyrivan.ProjectileNs.IShooter ISkillCastable.GetShooter()
        {
            return mShooter;
        }
        Vector3 ISkillCastable.InverseTransformPoint(Vector3 pos)
        {
            return transform.InverseTransformPoint(pos);
        }
        Vector3 ISkillCastable.TransformDirection(Vector3 dir)
        {
            return transform.TransformDirection(dir);
        }
        Transform ISkillCastable.GetAttachTarget(string boneName)
        {
            return GameUtilsNs.Utils.GetChild(transform, boneName);
        }
        void ISkillCastable.Damaged(ISkillReceivable[] receivers)
        {
            LastReceivers = receivers;
        }
        void ISkillCastable.AddComboHit()
        {
            if (addComboHit != null)
            {
                addComboHit();
            }
        }

        void ISkillCastable.ActivateClashDetector(bool value)
        {
            ActivateClashDetector(value);
        }

        Transform ISkillCastable.GetTransform()
        {
            return transform;
        }

        Sufferer ISkillReceivable.GetClashSufferer()
        {
            return GetClashSufferer();
        }
        public Sufferer GetClashSufferer()
        {
            return new Sufferer
            {
                dfc = attribute.Data.Defence,
                antiCritical = attribute.Data.AntiCritical
            };
        }
        void ISkillReceivable.ApplyHpChange(ISkillCastable caster, HpChange hpChange, HitResult hitInfo)
        {
            HpChange(caster, hpChange, hitInfo);
        }
        /// <summary>
        /// Ignored for dead or invincible actors. Events receive both the requested change and the
        /// change after clamping. Example: hp 30, value -100 and ratio 0.5 give sval -50, hp clamps
        /// to 0 and delta is -30; OnDmg runs, and MonitorAttr kills on the next Update.
        /// </summary>
        public void HpChange(ISkillCastable caster, HpChange hpChange, HitResult hitInfo = null)
        {
            if (!alive)
            {
                return;
            }
            if (Invincible)
            {
                return;
            }
            // The caster is recorded before hp changes, so a lethal hit names this caster as the
            // killer.
            lastCaster = caster;
            float old = hp;
            float sval = hpChange.value > 0f ? hpChange.value : BeAttackDmgRatio * hpChange.value;
            hp += sval;
            float delta = hp - old;
            HpChangeEventArg arg = new HpChangeEventArg
            {
                actor = this,
                hpChangeOrigin = sval,
                hpChange = delta,
                critical = hpChange.critical,
                pos = hitInfo != null ? hitInfo.hitPos : gamePos,
                dir = hitInfo != null ? hitInfo.hitDir : Vector3.zero
            };
            if (hpChangeEvent != null)
            {
                hpChangeEvent(arg);
            }
            if (staticHpChangeEvent != null)
            {
                staticHpChangeEvent(arg);
            }
            // A hit fully absorbed by the minimum-hp floor gives delta 0 and plays no damage
            // effects.
            if (delta < 0f)
            {
                OnDmg(delta, hpChange.matId, hitInfo);
            }
        }
        void ISkillReceivable.ApplyBuff(ISkillCastable caster, BuffItem buffItem)
        {
            AddBuff(buffItem);
        }
        int ISkillReceivable.GetFactionId()
        {
            return factionId;
        }
        int ISkillReceivable.GetMatId()
        {
            return materialId;
        }
        IShootable ISkillReceivable.GetShootable()
        {
            return this;
        }
        ClashTarget ISkillReceivable.GetClashTarget()
        {
            return target;
        }
        /// <summary>
        /// Same Stoic and dmgEffectRotia gate as the skill break in OnDmg, rolled separately.
        /// </summary>
        void ISkillReceivable.ForcedMove(Vector3 initVelocity, string animation, float minTime)
        {
            if (!attribute.Data.Stoic && dmgEffectRotia >= UnityEngine.Random.Range(0f, 1f))
                RequestForceMove(initVelocity, animation, minTime);
        }
        /// <summary>
        /// this != null uses Unity's overloaded comparison, so a destroyed actor is reported
        /// invalid.
        /// </summary>
        bool ISkillable.IsValide()
        {
            return this != null && alive;
        }
        void ISkillReceivable.TryDoAction(ACType type, ACTPara para)
        {
            TryDoAction(type, para);
        }
        Vector3 IShootable.GetHitPos()
        {
            if (shootHitPos != null)
            {
                return shootHitPos.position;
            }
            return transform.position + Vector3.up * 0.8f;
        }
        void SkillRunner.IObsever.SkillEnd(Skill skill)
        {
        }
        public bool IsSleeping()
        {
            return IsActionRunning(ACType.Sleep);
        }
        bool ISleeper.SleepDown(Bed bed)
        {
            return true;
        }
        bool ISleeper.IsSleeping()
        {
            return IsSleeping();
        }
        void ISleeper.SleepUp(Bed bed)
        {
        }
        bool IPosAnimationer.Begin(string animation, Transform posRot)
        {
            return true;
        }
        void IPosAnimationer.End(Transform posRot)
        {
        }
        public int VoiceLineId
        {
            get { return voiceLineId; }
            private set { voiceLineId = value; }
        }
        public void SetVoiceLineId(int voiceLineId)
        {
            VoiceLineId = voiceLineId;
        }
        /// <summary>
        /// Stops any voice still playing, then resolves the clip for this actor's voice line; a
        /// result of 0 or less plays nothing and leaves audioSource null.
        /// </summary>
        public void SpeakByVoiceId(int voiceId)
        {
            if (audioSource != null)
            {
                StopAudio(audioSource);
                audioSource = null;
            }
            int _audio = Module<VoiceNs.VoiceModule>.Self.GetVoiceAudio(voiceId, VoiceLineId);
            if (_audio > 0)
            {
                audioSource = PlayAudio(_audio);
                LaunchBlendShapeWithAudio(audioSource);
            }

        }
        /// <summary>
        /// When no voice played or there is no lip-sync component, a looping talk expression is
        /// timed from the text length instead.
        /// </summary>
        public void SpeakByTextId(int textId)
        {
            int voiceId = Singleton<TextMgr>.Instance.GetVoiceTextId(textId);
            SpeakByVoiceId(voiceId);
            if (audioSource == null || audioLip == null)
            {
                LauchBlendShopeWithoutAudio(textId);
            }
        }
        public void StopSpeak()
        {
            StopAudioTalk();
            StopSpeakingWithoutAudio();
        }
        /// <summary>
        /// Loops the talk expression for the computed time, then a delayed task fades it out; text
        /// of length zero plays nothing.
        /// </summary>
        private void LauchBlendShopeWithoutAudio(int textId)
        {
            float temp = GetTalkExpressionTime(textId);
            if (temp > 0)
            {
                SetExpression("talk", ExpressionLayer.Talk, ExpressionPlayMode.Loop, ExpressionBlendType.PreImmediately_NewInCurve);
                talkTask = Singleton<TaskRunner>.Self.RunDelayTask(temp, false, () =>
                {
                    StopExpression(false, ExpressionLayer.Talk);
                    talkTask = null;
                });
            }
        }
        /// <summary>
        /// The first call starts a fade-out; the second sees that tracked fade, stops it and resets
        /// the shapes at once, so the talk layer ends cleared.
        /// </summary>
        private void StopSpeakingWithoutAudio()
        {
            StopExpression(false, ExpressionLayer.Talk);
            StopExpression(true, ExpressionLayer.Talk);
            if (talkTask != null)
            {
                Singleton<TaskRunner>.Self.CancelTask(talkTask);
                talkTask = null;
            }
        }
        /// <summary>
        /// Text length times the per-character time. Example: 40 characters at language 0 give 40 *
        /// 0.075 = 3.0 s, at language 1 they give 2.0 s.
        /// </summary>
        private float GetTalkExpressionTime(int textId)
        {
            string t = TextMgr.GetStr(textId);
            int lang = (int)Singleton<OptionNs.OptionsMgr>.Instance.GameLanguage;
            if (lang < LanguageSpeed.Length)
            {
                return t.Length * LanguageSpeed[lang];
            }
            else
            {
                return t.Length * LanguageSpeed[2];
            }
        }
        /// <summary>
        /// A lip-sync component is added once, disabled, when the mesh has blend shapes and the
        /// repository has lip data for this id; an existing one is simply pointed at the new
        /// source.
        /// </summary>
        private void LaunchBlendShapeWithAudio(AudioSource audioSource)
        {
            if (audioLip == null && skinnedMeshRenderer != null && skinnedMeshRenderer.sharedMesh.blendShapeCount > 0)
            {
                var lipData = Module<NpcRepositoryNs.NpcRepository>.Self.GetAudioLip(id);
                if (!string.IsNullOrEmpty(lipData))
                {
                    audioLip = skinnedMeshRenderer.gameObject.AddComponent<AudioLip.AudioLipSync3D>();
                    audioLip.AutoBing(lipData);
                    audioLip.enabled = false;
                }
            }
            if (audioLip != null)
            {
                audioLip.SetAudioSource(audioSource);
            }
        }
        private void StopAudioTalk()
        {
            if (audioSource != null)
            {
                StopAudio(audioSource);
                audioSource = null;
            }
        }
        public void StopAudio(AudioSource audioSource)
        {
            Module<AudioNs.AudioModule>.Self.StopVoice(audioSource);
        }
        /// <summary>
        /// The callback given to PlayVoice detaches the lip sync from the audio source.
        /// </summary>
        public AudioSource PlayAudio(int audioId)
        {
            return Module<AudioNs.AudioModule>.Self.PlayVoice(audioId, () =>
            {
                if (audioLip != null)
                {
                    audioLip.SetAudioSource(null);
                }
            });
        }
        public event Action<bool> eventBattle;
        public bool InBattle
        {
            get;
            private set;
        }
        /// <summary>
        /// Listeners hear only real changes: leaving a battle the actor is not in does nothing.
        /// </summary>
        public void ExitBattle()
        {
            if (!InBattle)
            {
                return;
            }
            InBattle = false;
            if (eventBattle != null)
            {
                eventBattle(InBattle);
            }
        }
        /// <summary>
        /// Returns false without raising the event when already in battle or dead.
        /// </summary>
        public bool EnterBattle()
        {
            if (InBattle || !alive)
            {
                return false;
            }
            InBattle = true;
            if (eventBattle != null)
            {
                eventBattle(InBattle);
            }
            return true;
        }
        public void SetFatigue(float value)
        {
            if (motor == null) { return; }
            motor.SetFatigue(value);
        }
        public void SetHoldingObjVisible(bool value)
        {
            holdingObjVisible = value;
            ApplyHoldingObjVisible();
        }
        void ApplyHoldingObjVisible()
        {
            if (mainHoldingObj != null)
            {
                mainHoldingObj.SetActive(holdingObjVisible);
            }
            if (extraHoldingItems != null && extraHoldingItems.Length > 0)
            {
                for (int i = 0; i < extraHoldingItems.Length; i++)
                {
                    if (extraHoldingItems[i].holdingObj != null)
                        extraHoldingItems[i].holdingObj.SetActive(holdingObjVisible);
                }
            }
        }
        /// <summary>
        /// Creates a tracking object under the model's parent, adds a WeaponBroken to it and gives
        /// it the result of adding the model as its weapon.
        /// </summary>
        WeaponBroken GenerateShowBroken(GameObject model)
        {
            if (model == null) return null;
            GameObject trackObj = model.transform.parent.gameObject.AddToChild(new GameObject(), true, true);
            WeaponBroken curShowModelBroken = trackObj.AddComponent<WeaponBroken>();
            curShowModelBroken.weapon = trackObj.AddChild(model, false);
            return curShowModelBroken;
        }
        public void StartHoldItemBrokenEffect()
        {
            var curShowModelBroken = GenerateShowBroken(mainHoldingObj);
            curShowModelBroken.gameObject.SetActive(true);
            curShowModelBroken.Generate();
            curShowModelBroken.StartBroken();
        }
        /// <summary>
        /// Hands the held object's clash detector, when it has one, to the actor clash detector as
        /// its only detector, with this actor as faction provider.
        /// </summary>
        void BindDetector()
        {
            if (mainHoldingObj == null || actorClashDetector == null) return;
            var detectors = new List<Cyrivan.ClashDetectNs.ClashDetector>();
            var d = mainHoldingObj.GetComponent<Cyrivan.ClashDetectNs.ClashDetector>();
            if (d == null)
            {
                return;
            }
            d.SetFactionProvider(this);
            detectors.Add(d);
            actorClashDetector.SetDetector(detectors);
        }
        public void AnimateWeapon()
        {
            Equipment equipment = mainHoldingObj.GetComponent<Equipment>();
            if (equipment != null)
                equipment.ToggleAnimate(1f);
        }
        public GameObject HoldingObj
        {
            get
            {
                return this.mainHoldingObj;
            }
        }
        public void HoldInBothHands(bool bothHandsState)
        {
            this.bothHandsState = bothHandsState;
            ApplyBothHandsState();
        }
        /// <summary>
        /// Starts Hold only if it is not already running, so calling this repeatedly does not
        /// restart it.
        /// </summary>
        private void ApplyBothHandsState()
        {
            if (this.bothHandsState)
            {
                if (!this.actMgr.IsActionRunning(ACType.Hold))
                {
                    this.actMgr.TryDoAction(ACType.Hold, null);
                }
                return;
            }
            this.actMgr.StopAction(ACType.Hold);
        }
        /// <summary>
        /// Replaces whatever is held: the current objects are destroyed, the new main and extra
        /// objects are mounted, and the main object's detector is bound to the actor clash
        /// detector.
        /// </summary>
        public void HoldItem(MountData modelInfo, bool alwaysOnHand = true)
        {
            holdObjAlwaysOnHand = alwaysOnHand;
            DestroyCurItem();
            MountObj(modelInfo);
            BindDetector();
        }
        void DestroyCurItem()
        {
            if (mainHoldingObj != null)
            {
                UnityEngine.Object.Destroy(mainHoldingObj);
            }

            if (extraHoldingItems != null && extraHoldingItems.Length > 0)
            {
                for (int i = 0; i < extraHoldingItems.Length; i++)
                {
                    if (extraHoldingItems[i] != null)
                    {
                        UnityEngine.Object.Destroy(extraHoldingItems[i].holdingObj);
                    }
                }
            }
            extraHoldingItems = null;
        }
        static GameObject InstantiateObj(string path, int layer)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            GameObject obj = Resources.Load(path) as GameObject;
            if (obj == null)
            {
                Debug.LogError("Not found model path " + path);
                return null;
            }
            GameObject gobj = UnityEngine.Object.Instantiate(obj);
            GameUtils.SetAllChildLayer(gobj.transform, layer, true);
            return gobj;
        }
        /// <summary>
        /// Extra items whose path does not load keep a null object, which ApplyHoldObj and
        /// ApplyHoldingObjVisible skip.
        /// </summary>
        bool MountObj(MountData modelInfo)
        {
            if (modelInfo == null)
            {
                return false;
            }
            mainHoldingObj = InstantiateObj(modelInfo.resPath, gameObject.layer);
            if (mainHoldingObj == null)
            {
                return false;
            }
            mainMountBoneName = modelInfo.boneName;

            if (modelInfo.dataItems != null && modelInfo.dataItems.Length > 0)
            {
                extraHoldingItems = new HoldingObjItem[modelInfo.dataItems.Length];
                for (int i = 0; i < extraHoldingItems.Length; i++)
                {
                    extraHoldingItems[i] = new HoldingObjItem();
                    extraHoldingItems[i].holdingObj = InstantiateObj(modelInfo.dataItems[i].resPath, gameObject.layer);
                    extraHoldingItems[i].mountBoneName = modelInfo.dataItems[i].boneName;
                }
            }
            ApplyHoldObj();
            ApplyHoldingObjVisible();
            return true;
        }
        void DefaultMountObj(GameObject item, Transform bone)
        {
            item.transform.parent = bone;
            item.transform.localPosition = UnityEngine.Vector3.zero;
            item.transform.localRotation = UnityEngine.Quaternion.identity;
            item.transform.localScale = UnityEngine.Vector3.one;
        }
        Transform GetBone(string boneName)
        {
            return Cyrivan.GameUtilsNs.Utils.GetChild(transform, boneName);
        }
        /// <summary>
        /// Returns early when the flag already matches; when items always stay on hand only the
        /// flag changes, otherwise the objects are remounted.
        /// </summary>
        public void HoldObjOnHand()
        {
            if (holdObjOnHand)
            {
                return;
            }
            holdObjOnHand = true;
            if (holdObjAlwaysOnHand)
            {
                return;
            }
            ApplyHoldObj();
        }
        public void HoldObjOnBack()
        {
            if (!holdObjOnHand)
            {
                return;
            }
            holdObjOnHand = false;
            if (holdObjAlwaysOnHand)
            {
                return;
            }
            ApplyHoldObj();
        }
        void ApplyHoldObj()
        {
            ApplyHoldObj(mainHoldingObj, mainMountBoneName);
            if (extraHoldingItems != null && extraHoldingItems.Length > 0)
            {
                for (int i = 0; i < extraHoldingItems.Length; i++)
                {
                    if (extraHoldingItems[i] != null)
                        ApplyHoldObj(extraHoldingItems[i].holdingObj, extraHoldingItems[i].mountBoneName);
                }
            }
        }

        /// <summary>
        /// On the hand, the requested bone is used, then the two default hand bones; otherwise the
        /// back bone. An EquipMount component places the object itself; without one the object is
        /// parented with zero local offset, identity rotation and unit scale.
        /// </summary>
        void ApplyHoldObj(GameObject obj, string boneName)
        {
            if (obj == null)
            {
                return;
            }
            Transform bone = null;
            EquipMount mount = obj.GetComponent<EquipMount>();
            if (holdObjAlwaysOnHand || holdObjOnHand)
            {
                bone = GetBone(boneName);
                if (bone == null)
                {
                    bone = GetBone(DefaultMountBoneName);
                    if (bone == null)
                        bone = GetBone(DefaultMountBoneName1);
                }
                if (mount != null)
                {
                    mount.MountOnHand(bone);
                }
            }
            else
            {
                bone = GetBone(BackMountBoneName);
                if (mount != null)
                {
                    mount.MountOnBack(bone);
                }
            }
            if (mount == null)
            {
                DefaultMountObj(obj, bone);
            }
        }
        /// <summary>
        /// NPCs register a proximity trigger for players and NPCs; when it fires, CanDoIK allows it
        /// and the festival value is at or above FestivalEnum.Max, the NPC looks at the other
        /// actor's head and a task scheduled with 2 s clears that target. Every actor stops head IK
        /// when an action other than Move or Rotate starts.
        /// </summary>
        void InitIk()
        {
            ikController = GetComponentInChildren<Cyrivan.IK.IKController>();
            if (IsActorType(EActorType.Npc))
            {
                Action<Actor> action = (ret) =>
                {
                    if (CanDoIK(ret) && ModuleNs.Module<Festival.FestivalMgr>.Self.festival >= FestivalEnum.Max)
                    {
                        var headTrans = ret.GetHead();
                        if (SetLookAtTrans(headTrans, false))
                        {
                            CancelRunner();
                            mRunner = Singleton<TaskRunner>.Self.RunTask(new Action(() =>
                            {
                                ClearLookAtTrans(headTrans);
                            }), 2f);
                        }
                    }
                };
                mTrigger = new DTriggerActor(this, IKPlayerDis, IKAngle, 5, IKRangeMax, true, EActorType.Player | EActorType.Npc, action, null);
                ModuleNs.Module<DTiggerModule>.Self.Register(mTrigger);
            }
            actMgr.OnActionStart += OnActionStart;
        }
        void CancelRunner()
        {
            if (mRunner != null)
            {
                Singleton<TaskRunner>.Self.CancelTask(mRunner);
            }
        }
        void CancelDelayRunner()
        {
            if (mIKDelayRunner != null)
            {
                Singleton<TaskRunner>.Self.CancelTask(mIKDelayRunner);
            }
        }
        void UpdateIk()
        {

        }
        void OnActionStart(int index)
        {
            if (ikController != null && index != (int)ACType.Move && index != (int)ACType.Rotate)
            {
                ikController.StopHeadIK();
            }
        }
        /// <summary>
        /// Head IK is allowed when idle, standing still in Move, rotating, holding, or sitting
        /// through Sit or Interact according to the animator.
        /// </summary>
        bool CanDoIK()
        {
            return !HasActionRunning()
                 || (IsActionRunning(ACType.Move) && GetMoveMode() == MoveMode.Stay)
                 || IsActionRunning(ACType.Rotate)
                 || (IsActionRunning(ACType.Sit) && animCtrl.IsSitting)
                 || IsActionRunning(ACType.Hold)
                 || (IsActionRunning(ACType.Interact) && animCtrl.IsSitting);
        }
        /// <summary>
        /// Beyond the state check, each trigger passes with 50% chance, whether or not the target
        /// is the player.
        /// </summary>
        bool CanDoIK(Actor target)
        {
            if (target == null || !CanDoIK())
            {
                return false;
            }
            // less
            if (!target.IsActorType(EActorType.Player) && UnityEngine.Random.value > 0.5f)
            {
                return false;
            }
            // more
            if (target.IsActorType(EActorType.Player) && UnityEngine.Random.value > 0.5f)
            {
                return false;
            }
            return true;
        }
        void DestroyIk()
        {
            if (mTrigger != null && ModuleNs.Module<DTiggerModule>.Self != null)
            {
                ModuleNs.Module<DTiggerModule>.Self.Unregister(mTrigger);
            }
            actMgr.OnActionStart -= OnActionStart;
        }
        public Transform GetLookTrans()
        {
            return ikController != null ? ikController.lookTrans : null;
        }
        public Transform GetHead()
        {
            return ikController != null ? ikController.GetHead() : null;
        }
        public bool SetLookAtPos(Vector3 pos)
        {
            if (ikController == null)
            {
                return false;
            }
            ikController.lookPos = pos;
            return true;
        }
        /// <summary>
        /// An existing target is replaced only when enforce is true, which also cancels the
        /// trigger's pending clear. A delay below Epsilon applies at once; otherwise a task applies
        /// it later, and any newer request cancels that task.
        /// </summary>
        public bool SetLookAtTrans(Transform tr, bool enforce, float delayTime = 0)
        {
            if (ikController == null || tr == null)
            {
                return false;
            }
            if (ikController.lookTrans == null || enforce)
            {
                CancelDelayRunner();
                if (enforce)
                {
                    CancelRunner();
                }
                if (delayTime < Mathf.Epsilon)
                {
                    ikController.lookTrans = tr;
                }
                else
                {
                    mIKDelayRunner = Singleton<TaskRunner>.Self.RunTask(new Action(() =>
                    {
                        ikController.lookTrans = tr;
                    }), delayTime);
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// With a transform, clears only if it is still the current target, so the trigger's timed
        /// clear cannot wipe a newer target; with null, clears whatever is set.
        /// </summary>
        public bool ClearLookAtTrans(Transform tr = null)
        {
            if (ikController == null)
            {
                return false;
            }
            CancelDelayRunner();
            if (tr == null || ikController.lookTrans == tr)
            {
                ikController.lookTrans = null;
                return true;
            }
            return false;
        }
        public void IkAim(Vector3 tarPos)
        {
            if (ikController != null)
            {
                ikController.aimPos = tarPos;
            }
        }
        public void StopIkAim()
        {
            if (ikController != null)
            {
                ikController.aimPos = Vector3.zero;
            }
        }
        public void IkPickUp(RootMotion.FinalIK.InteractionObject io, Transform ioPivot, float dampTime)
        {
            if (ikController == null)
            {
                return;
            }
            ikController.PickUp(io, ioPivot, dampTime);
        }
        public void StopIkPickUp()
        {
            if (ikController == null)
            {
                return;
            }
            ikController.Resume();
        }

        float indicatorHeight
        {
            get
            {
                if (mCc != null)
                {
                    return mCc.height;
                }
                return 2f;
            }
        }
        public void ShowIndicatorText(bool show)
        {
            showIndicatorHp = show;
        }
        public void SetMissionIcon(MissionIconType type)
        {
            missionIcon = type;
        }
        public MissionIconType GetMissionIcon()
        {
            return missionIcon;
        }

        Vector3 IIndicator.GetPos()
        {
            return transform.position + Vector3.up * indicatorHeight;
        }
        int IIndicator.GetStoreID()
        {
            return storeId;
        }
        string IIndicator.GetText()
        {
            if (!alive || !showIndicatorText || !Visible || !isActiveAndEnabled)
            {
                return null;
            }
            return actorName;
        }
        Sprite IIndicator.GetIndicatorInfoIcon()
        {
            string icon = Module<ActorMgr>.Self.GetActorInfo(tmpltId).icon;
            return string.IsNullOrEmpty(icon) ? null : UISystemNs.UIUtils.GetSpriteByPath(icon);
        }
        int IIndicator.GetLvl()
        {
            if (!alive || !showIndicatorText || !Visible || !isActiveAndEnabled)
            {
                return 0;
            }
            return LevelValue;
        }
        /// <summary>
        /// Returns -1 to hide the bar. It shows only with the flag on, the actor alive, visible and
        /// active, and faction 0 attacking this actor's faction.
        /// </summary>
        float IIndicator.GetHpPercent()
        {
            if (!showIndicatorHp || !alive || !Singleton<FactionNs.FactionMgr>.Instance.Attack(PlayerFaction, factionId) || !Visible || !isActiveAndEnabled)
            {
                return -1f;
            }
            return hpPercent;
        }
        Missions.MissionIconType IIndicator.GetMissionIcon()
        {
            if (!Visible || !isActiveAndEnabled)
            {
                return MissionIconType.Max;
            }
            if (Module<Festival.FestivalMgr>.Self.HasActivity())
                return MissionIconType.Max;
            return GetMissionIcon();
        }
        Transform IIndicator.GetTransform()
        {
            return transform;
        }

        BloodBarType IIndicator.GetBloodBarType()
        {
            return BloodBarType.Human;
        }

        /// <summary>
        /// Both require the date display for this id; IsEngagement holds when dated and IsPlay when
        /// not, so at most one is true.
        /// </summary>
        bool IIndicator.IsEngagement()
        {
            return Cyrivan.ModuleNs.Module<Cyrivan.EG.EGMgr>.Self.IsShowNpcDate(id) && Cyrivan.ModuleNs.Module<Cyrivan.EG.EGMgr>.Self.IsDate(id);
        }

        bool IIndicator.IsPlay()
        {
            return Cyrivan.ModuleNs.Module<Cyrivan.EG.EGMgr>.Self.IsShowNpcDate(id) && !Cyrivan.ModuleNs.Module<Cyrivan.EG.EGMgr>.Self.IsDate(id);
        }

        bool IIndicator.HasItem()
        {
          return HasItem();
        }

        bool IIndicator.IsBigHpBar()
        {
            return false;
        }
        /// <summary>
        /// Setting the name also renames the GameObject, so log lines and hierarchy lookups see it.
        /// </summary>
        public string actorName
        {
            get
            {
                return mActorName;
            }
            set
            {
                mActorName = value;
                this.name = value;
            }
        }
        public int storeId
        {
            get
            {
                return Module<NpcRepositoryNs.NpcRepository>.Self.GetNpcStoreId(id);
            }
        }
        /// <summary>
        /// Priority: the first modifier faction, then a tag-based faction, then the base id.
        /// Example: base 3 with modifiers [7, 9] reports 7; removing 7 reports 9.
        /// </summary>
        public int factionId
        {
            get
            {
                if (mfactionModifiers.Count > 0)
                {
                    return mfactionModifiers[0];
                }
                int factionNew;
                if (FactionModifier.TryGetFactionByTag(this, out factionNew))
                {
                    return factionNew;
                }
                return mfactionId;
            }
            set
            {
                mfactionId = value;
            }
        }
        public void AddModifierFaction(int id)
        {
            mfactionModifiers.Add(id);
        }
        public void RemoveModifierFaction(int id)
        {
            mfactionModifiers.Remove(id);
        }
        public bool SetCustomData(int index, object data)
        {
            return customData.Set(index, data);
        }
        public object GetCustomData(int index)
        {
            return customData.Get(index);
        }
        /// <summary>
        /// The tag may list alternatives separated by '|'; any exact match against the template's
        /// tags counts. Example: "npc|monster" matches an actor tagged monster.
        /// </summary>
        public bool ContainTag(string tag)
        {
            if (string.IsNullOrEmpty(tag))
                return false;
            ActorInfo info = Module<ActorMgr>.Self.GetActorInfo(tmpltId);
            if (info == null || info.tags == null || info.tags.Length == 0)
            {
                return false;
            }
            string[] strs = tag.Split('|');
            for (int i = 0; i < info.tags.Length; i++)
            {
                for (int j = 0; j < strs.Length; j++)
                {
                    if (strs[j] == info.tags[i])
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        public override string ToString()
        {
            return actorName + "[" + id + "]";
        }

        /// <summary>
        /// Creates one effect per effect id and keeps them in bi.effect so BuffRemoved can destroy
        /// the same objects; nothing is created without an EffectPlayer.
        /// </summary>
        void Cyrivan.BuffNs.IObserver.BuffAdded(BuffItem bi)
        {
            EffectPlayer player = GetEffectPlayer();
            if (player != null && bi.effectId != null && bi.effectId.Length > 0)
            {
                bi.effect = new object[bi.effectId.Length];
                for (int i = 0; i < bi.effectId.Length; ++i)
                {
                    bi.effect[i] = player.Create(bi.effectId[i], 0f);
                    MessageManager.Instance.Dispatch("ActorPreviewInPackage", new object[] { bi.effectId[i] }, DispatchType.IMME, 2);
                }
            }
        }
        /// <summary>
        /// Destroys the effects created in BuffAdded and always clears the array, even when no
        /// player was found.
        /// </summary>
        void Cyrivan.BuffNs.IObserver.BuffRemoved(BuffItem bi)
        {
            EffectPlayer player = GetEffectPlayer();
            if (player != null && bi.effect != null && bi.effect.Length > 0)
            {
                for (int i = 0; i < bi.effect.Length; ++i)
                {
                    player.Destroy(bi.effect[i]);
                }
            }
            bi.effect = null;
        }
        /// <summary>
        /// Applied per frame: the value Evaluate returns for the stat's maximum is multiplied by
        /// deltaTime. Example: -10 at 50 fps removes 0.2 per frame. Negative changes are dropped
        /// while invincible, and the result is clamped by Set.
        /// </summary>
        void Cyrivan.BuffNs.ISubject.AddAttr(EType type, AxPlusB value, float time)
        {
            float max = 0f;
            if (type == EType.Cp)
            {
                max = attribute.Data.Get(AttrType.CpMax);
            }
            else if (type == EType.Hp)
            {
                max = attribute.Data.Get(AttrType.HpMax);
            }
            else if (type == EType.Vp)
            {
                max = attribute.Data.Get(AttrType.VpMax);
            }
            float sval = value.Evaluate(max) * Time.deltaTime;
            // validate
            if (Invincible && sval < 0f)
            {
                return;
            }
            float val = Get(type);
            val += sval;
            Set(type, val);
        }

        void ScenarioNs.IScenarioObject.OnScenarioNameChanged(string sceneName)
        {
            this.sceneName = sceneName;
        }

        /// <summary>
        /// Deactivation disables the player target, turns gravity off, hides the actor, disables
        /// its collider and removes it from the indicator; activation undoes each step. Every
        /// locker is added or removed at most once, so repeated calls with the same flag change
        /// nothing.
        /// </summary>
        void ScenarioNs.IScenarioObject.OnScenarioActivate(bool active)
        {
            if (active)
            {
                var pt = GetComponent<PlayerTarget>();
                if (pt != null)
                {
                    pt.enabled = true;
                }
                if (sceneActiveLocker != null)
                {
                    RemoveGravityEffector(sceneActiveLocker);
                    sceneActiveLocker = null;
                }
                if (hideModel != null)
                {
                    RemoveVisible(hideModel);
                    hideModel = null;
                }
                if (colliderLocker != null)
                {
                    RemoveColliderLocker(colliderLocker);
                    colliderLocker = null;
                }
                RegisterIndicatorAndMap();
            }
            else
            {
                var pt = GetComponent<PlayerTarget>();
                if (pt != null)
                {
                    pt.enabled = false;
                }
                if (sceneActiveLocker == null)
                {
                    sceneActiveLocker = new TurnOffGravity();
                    AddGravityEffector(sceneActiveLocker);
                }
                if (hideModel == null)
                {
                    hideModel = new BoolFalse();
                    AddVisible(hideModel);
                }
                if (colliderLocker == null)
                {
                    colliderLocker = new BoolFalse();
                    AddColliderLocker(colliderLocker);
                }
                UnregisterIndicatorAndMap();
            }

        }
        void ScenarioNs.IScenarioObject.OnPos(Vector3 pos)
        {
            SetPosInternal(pos);
        }

        void RegisterIndicatorAndMap()
        {
            Module<IndicatorMgr>.Self.Add(this);
        }

        void UnregisterIndicatorAndMap()
        {
            if (Module<IndicatorMgr>.Self != null)
            {
                Module<IndicatorMgr>.Self.Remove(this);
            }
        }
    }
}

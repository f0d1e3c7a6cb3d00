/*
 * Runs the player character as a saved, per-frame game module: it binds one Actor as the
 * controlled character and routes movement, combat, item use, gifts, romance choices, jet pack
 * flight, tool work and stamina through it. SetPlayingActor is the hub: it unhooks the previous
 * actor, hooks kill, revive, combo, battle and clash events on the new one, and refreshes skin,
 * hand item, appearance and feature bonuses, so most other members assume actor is set. While an
 * actor exists, Update drives fall-back position correction, attack state, target locking, VP
 * regeneration and break-up expiry each frame. Bonuses from equipment, the held weapon and
 * features are each kept as one modifier that is removed before its replacement is added.
 * Serialize and Deserialize must write and read fields in the same order, and Deserialize
 * recreates the actor from the stored gender before restoring its gear.
 */
using System;
using Cyrivan.AttrNs;
using Cyrivan.ACT;
using Cyrivan.AimSystemNs;
using Cyrivan.ActorNs;
using Cyrivan.BattleNs;
using Cyrivan.Conversations;
using Cyrivan.CompoundSystem;
using Cyrivan.DoodadNs;
using Cyrivan.EG;
using Cyrivan.FavorSystemNs;
using Cyrivan.HomeNs;
using Cyrivan.InputSolutionNs;
using Cyrivan.ItemSystem;
using Cyrivan.Missions;
using Cyrivan.ModuleNs;
using Cyrivan.NpcRepositoryNs;
using Cyrivan.PlayerLogicDataNS;
using Cyrivan.ScenarioNs;
using Cyrivan.FactionNs;
using Cyrivan.GameFlagNs;
using Cyrivan.IntendNs;
using Cyrivan.MessageSystem;
using Cyrivan.OptionNs;
using Cyrivan.ArchiveNs;
using System.Collections;
using System.Collections.Generic;
using Cyrivan.SkillNs;
using Cyrivan.TipsNs;
using FIVE.SkillEditor;
using System.IO;
using UnityEngine;
using Cyrivan.FeatureNs;
using Cyrivan.AppearNs;
using Cyrivan.PlayerAbilityNs;
using Cyrivan.AchievementNs;
using Cyrivan.BuffNs;
using Cyrivan.HotAreaNs;
using Cyrivan.AudioPlaybackController;
using Cyrivan.AudioPolicyController;
using Cyrivan.EquipmentNs;
using Cyrivan.ScreenMaskNs;
using Cyrivan.ProjectileNs;
using Cyrivan.TimeNs;
using Cyrivan.CameraSystemNs;
using Cyrivan.PlayerOperateNs;
using Cyrivan.GameUtilsNs;
using Utils = Cyrivan.GameUtilsNs.Utils;
using FavorBehaviorEnum = Cyrivan.FavorSystemNs.EFavorBehaviorId;
using Cyrivan.CartoonScenesNs;

namespace Cyrivan
{
    /// <summary>
    /// These are the module's declared requirements; OnLoad, SetPlayingActor and the movement code
    /// reach several of them through Self.
    /// </summary>
    [ModuleRequire(typeof(CameraManagerLoader), typeof(ActorMgr), typeof(MissionManager),
        typeof(ScenarioModule), typeof(TimeManager), typeof(CustomActorAppearArchiveModule),
        typeof(FeatureModule), typeof(PlayerAbilityModule), typeof(HotAreaModule))]

    public class Player : ArchivableUpdatableModule<Player>, IntervalSkillEquipment.IWearer, JetPack.IWearer, ISleepObject
    {
        #region Event
        /// <summary>
        /// Raised only through TriggerDropDown, with an item key and a count.
        /// </summary>
        public event Action<string, int> OnDropDownItem;
        public void TriggerDropDown(string key, int count)
        {
            if (OnDropDownItem != null)
                OnDropDownItem(key, count);
        }

        #endregion

        #region Module system
        /// <summary>
        /// Item spent, one per attempt, by Confession; without it the NPC's lack-item line plays
        /// instead.
        /// </summary>
        const int Confession_ItemID = 7000016;
        /// <summary>
        /// Text ids resolved by TextMgr for the break-up choice: the title takes the NPC name as
        /// format argument 0, followed by the confirm and cancel buttons.
        /// </summary>
        const int BreakUp_Title_ID = 103020;
        const int BreakUp_Title_Certain = 100050;
        const int BreakUp_Title_Cancel = 100051;
        const int BreakUp_Favor = -200;
        #endregion

        #region Property
        /// <summary>
        /// Read by the Treasure coroutine: the camera starts this far behind the actor along its
        /// back vector.
        /// </summary>
        [SerializeField]
        [Header("Treasure")]
        [Range(0, 10)]
        private float focusDis = 5; // 与宝物的距离
        /// <summary>
        /// Added along the actor's up vector to the same start point; with the defaults the camera
        /// sits at position - forward*5 + up*1.5.
        /// </summary>
        [SerializeField]
        [Range(-10, 10)]
        private float focusHeight = 1.5f; // 宝物的高度

        /// <summary>
        /// Written right after the actor's own data in Serialize and read back in the same slot.
        /// </summary>
        private PlayerLimit limit = new PlayerLimit();
        public PlayerLimit Limit
        {
            get { return limit; }
        }

        /// <summary>
        /// Holds items, money, the item bar and equipment slots; saved whole in Serialize.
        /// </summary>
        ItemBag mBag = new ItemBag();
        public ItemBag bag
        {
            get
            {
                return mBag;
            }
        }

        /// <summary>
        /// Always the item bar's selected item; unlike GetHoldItem it ignores an extra item set by
        /// HoldExtraItem.
        /// </summary>
        public ItemObject HandItem
        {
            get { return mBag.itemBar.GetCurUseItem(); }
        }

        /// <summary>
        /// AddCombo increments it from the actor's addComboHit event.
        /// </summary>
        private ComboHit mComboHit = new ComboHit();
        public ComboHit ComboHit { get { return mComboHit; } }

        /// <summary>
        /// The one actor under player control; null before CreatePlayer and after OnTerminate,
        /// which is why many members check actor first.
        /// </summary>
        private Actor playingActor;
        public Actor actor
        {
            get
            {
                return playingActor;
            }
        }

        PlayerAttackState attackState = new PlayerAttackState();
        public PlayerAttackState AttackState
        {
            get
            {
                return attackState;
            }
        }

        /// <summary>
        /// Bound to the actor's eventBattle in InitNew so the actor's own battle entry and exit
        /// drive AttackState.
        /// </summary>
        void HandleActorBattle(bool enter)
        {
            if (enter) AttackState.Enter();
            else AttackState.Exit();
        }

        /// <summary>
        /// Undoes InitNew on the outgoing actor: AI back on and handlers detached, so the old actor
        /// no longer reports kills, revives, combos or clashes. ClashReceiverEvent is detached here
        /// although SetPlayingActor, not InitNew, attaches it.
        /// </summary>
        void ResetOld()
        {
            if (playingActor == null) { return; }
            playingActor.SetAiActive(true);
            playingActor.eventBattle -= HandleActorBattle;
            playingActor.addComboHit -= AddCombo;
            playingActor.killEvent -= OnActorKilled;
            playingActor.reviveEvent -= OnActorRevived;
            playingActor.ClashReceiverEvent -= OnClashReceiverEvent;
        }

        /// <summary>
        /// Turns the new actor into the player: motion sound, camera focus, player motor flag, AI
        /// off so only input drives it, and event hooks.
        /// </summary>
        void InitNew()
        {
            if (playingActor == null) { return; }
            playingActor.ToggleMotionSound(true);
            CameraManagerLoader.Self.InitFocus(playingActor.transform);

            playingActor.motor.IsPlayer = true;
            playingActor.killEvent += OnActorKilled;
            playingActor.reviveEvent += OnActorRevived;
            playingActor.addComboHit += AddCombo;
            playingActor.SetAiActive(false);
            playingActor.eventBattle += HandleActorBattle;

            // SetWeather dispatches ChangePlayer; ActorTransform follows with the same transform
            // for other listeners.
            SetWeather(playingActor.transform);
            MessageManager.Instance.Dispatch("ActorTransform", new object[] { actor.transform });
        }

        /// <summary>
        /// Passing null detaches the current actor and leaves playingActor null; InitNew and every
        /// refresh below then return early on their own null checks.
        /// </summary>
        public void SetPlayingActor(Actor actor)
        {
            // Exiting first means the AttackState eventor handler still sees the old actor and
            // calls its ExitBattle before that actor's handlers are removed.
            AttackState.Exit();
            ResetOld();

            playingActor = actor;

            InitNew();

            // Publishes the actor, or null, as the behavior-tree global named Player.
            BehaviorDesigner.Runtime.GlobalVariables.Instance.SetVariableValue("Player", playingActor);

            InitVoxelTerrainSafePos();

            // Skin first, then hand item, equipment appearance and feature modifiers, each read
            // from the new actor.
            FreshNudeSkin(true);
            UpdateActorHoldItem();
            UpdateAppear();
            UpdateFeatureModifier();
            if(playingActor!=null)
                playingActor.SubscribeAction(null, null, OnActionEnd);
            if(playingActor!=null)
                playingActor.ClashReceiverEvent += OnClashReceiverEvent;
        }

        /// <summary>
        /// Adds a new VoxelTerrainSafePos component to the actor each time an actor is set, pointed
        /// at the actor's transform.
        /// </summary>
        void InitVoxelTerrainSafePos()
        {
            if (actor != null)
            {
                //Adding a VoxelTerrainSafePos to player.
                VoxelTerrainSafePos voxelTerrain = actor.gameObject.AddComponent<VoxelTerrainSafePos>();
                voxelTerrain.Trans = actor.transform;
            }
        }

        /// <summary>
        /// Applies the gender-specific base appearance unit from the appearance archive to every
        /// part below AppearPartEnum.Max, then lets the actor lay clothing over it; showHat goes to
        /// ApplyCloth.
        /// </summary>
        public void FreshNudeSkin(bool showHat)
        {
            if (actor == null) { return; }
            for (int i = 0; i < (int)AppearPartEnum.Max; ++i)
            {
                actor.SetNudeSkin((AppearPartEnum)i, CustomActorAppearArchiveModule.Self.GetAppearUnit((AppearPartEnum)i, IsMan));
            }
            actor.ApplyCloth(showHat);
        }

        void SetWeather(Transform actorTrans)
        {
            MessageManager.Instance.Dispatch("ChangePlayer", new object[] { actorTrans });
        }

        void AddCombo()
        {
            this.ComboHit.AddCount();
        }

        /// <summary>
        /// Runs on SleepModule's wake-up-before-archive event; clearing confession lets each NPC be
        /// confessed to again after a sleep, while break-up cooldowns stay.
        /// </summary>
        void OnPlayerWakeup()
        {
            confession.Clear();
        }

        #endregion
        #region ArchiveableAndUpdateableModule<Player>
        /// <summary>
        /// One-time wiring at module load: feature, gift and targeting setup, then global
        /// listeners. InitAttackAssistant must run before any lock or attack call, since those use
        /// mLocker without a null check.
        /// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();

            InitFeature();
            InitPlayerGiveGift();
            InitAttackAssistant();

            AttackState.Init();
            ScenarioModule.Self.BeginLoadEventor += OnSceneLoadBegin;
            ScenarioModule.Self.EndLoadEventor += OnSceneLoadEnd;

            // Static event, so this sees HP changes of every actor, not just the player. Only
            // losses count: the attacker is the last caster if it is an Actor, otherwise the Actor
            // that fired the projectile that hit.
            Actor.staticHpChangeEvent += (arg) =>
            {
                if (arg.hpChange < 0)
                {
                    var caster = arg.actor.lastCaster as Actor;
                    if (caster == null)
                    {
                        var proj = arg.actor.lastCaster as ProjectileNs.Projectile;
                        if (proj != null)
                        {
                            caster = proj.Caster as Actor;
                        }
                    }
                    if (caster != null)
                    {
                        // Damage is rounded up: an hpChange of -12.3 records 13 in BattleMgr.
                        int damage = Mathf.CeilToInt(-arg.hpChange);
                        BattleMgr.Instance.Add(caster, arg.actor, damage);
                    }

                    // player holding item damage
                    if (caster == playingActor)
                    {
                        // A hit dealt by the player wears its held weapon.
                        ComsumeHoldItemDurability();
                    }
                    // player equipment damage
                    if(arg.actor == playingActor)
                    {
                        // A hit taken by the player wears one random equipped piece.
                        RandomComsumeEquipmentDurability();
                    }
                }
            };

            // Mirrors AttackState onto the actor; on exit a dead actor is left alone.
            AttackState.eventor += (arg) =>
            {
                if (actor == null)
                {
                    return;
                }

                if (arg.enter) { actor.EnterBattle(); }
                else { if (actor.alive) actor.ExitBattle(); }
            };

            // Switching the selected bar slot re-runs the whole hand refresh: skills, mount,
            // interact filter, dig data, intend and weapon bonus.
            bag.itemBar.OnUseIndexChange +=
            (index) =>
            {
                UpdateActorHoldItem();
            };

            bag.OnEquip += OnEquip;
            // regist sleep module
            SleepModule.Self.SetSleepObject(this);
            SleepModule.Self.PlayerWakeUpBeforeArchiveEvent += OnPlayerWakeup;
        }

        /// <summary>
        /// Resets to a new-game state: empty hands and bag, male gender, default sleep recovery.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            ClearHoldItem();

            bag.Clear();

            gender = Gender.Male;
            sleepRecover = InitSleepRecover;
        }

        /// <summary>
        /// Removes the jet pack, then SetPlayingActor(null) unhooks and releases the actor.
        /// </summary>
        protected override void OnTerminate()
        {
            base.OnTerminate();

            GetOffJetPack();
            SetPlayingActor(null);
        }

        protected override void OnRelease()
        {
            base.OnRelease();
            SleepModule.Self.PlayerWakeUpBeforeArchiveEvent -= OnPlayerWakeup;
        }

        /// <summary>
        /// Per-frame work runs only while an actor exists.
        /// </summary>
        protected override void Update()
        {
            if (actor == null)
            {
                return;
            }

            UpdatePosMaintain();

            AttackState.Update(Time.deltaTime);
            UpdateAttackAssistant();
            AimSystem.Self.UpdateAimData();

            UpdateVp();
            HotAreaModule.Self.SetHotPos(GamePos);
            // Counting down keeps RemoveAt from skipping the next entry; an entry started at 1000
            // s is dropped once TotalSecond reaches 1000 plus its duration.
            for (int i = breakUp.Count - 1; i >= 0; i--)
            {
                if (TimeManager.Self.TotalSecond - breakUp[i].startTime >= breakUp[i].durationTime)
                    breakUp.RemoveAt(i);
            }
        }
        #endregion

        #region Player holding item
        /// <summary>
        /// Equipment component whose weapon bonus and durability currently apply;
        /// UpdateActorHoldItem decides whether it follows the extra item.
        /// </summary>
        ItemEquipmentCmpt holdItemEquipment;
        /// <summary>
        /// Extra hold item state set by HoldExtraItem; while hasExtraHoldItem is true,
        /// extraHoldItem overrides the bar item in GetHoldItem.
        /// </summary>
        bool hasExtraHoldItem = false;
        bool useExtraHoldItemAttr = false;
        ItemObject extraHoldItem = null;

        /// <summary>
        /// Money is added only when positive. Returns how many items the bag accepted; null entries
        /// and refused items do not count, and each accepted item dispatches DropItem with count 1.
        /// </summary>
        public int GainItems(int money, params ItemObject[] items)
        {
            if (money > 0)
                bag.ChangeMoney(money);
            int result = 0;
            if (items != null && items.Length > 0)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    ItemObject item = items[i];
                    if (item != null && bag.AddItem(item,true))
                    {
						MessageManager.Instance.Dispatch("DropItem", new System.Object[] { item.ItemBase.ID, 1});
                        result++;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Places the player at the portal's exit. With disableJsonData the first toPosRots entry
        /// is used; otherwise the game config decides: entering the main scene uses the source
        /// scene's PortalOut at portalIndex, any other scene its own PortalIn.
        /// </summary>
        void DoPortal(PortalData data)
        {
            if (data == null)
            {
                return;
            }

            // Battle is left and the battle record cleared before the move, so no fight carries
            // over to the new position.
            AttackState.Exit();

            BattleMgr.Instance.Clear();

            Vector3 pos;
            Quaternion quaterion;
            if(data.disableJsonData)
            {
                pos = data.toPosRots[0].pos;
                quaterion = Quaternion.Euler(data.toPosRots[0].rot);
            }
            else
            {
                GameConfigNs.PosAndRot posrot;
                GameConfigNs.SceneConfig scene = GameConfigModule.Self.GameConfig.GetScene(data.toScenario);
                if (scene.isMainScene)
                {
                    posrot = GameConfigModule.Self.GameConfig.GetScene(data.fromScenario).PortalOut[data.portalIndex];
                }
                else
                {
                    posrot = scene.PortalIn[data.portalIndex];
                }
                pos = posrot.pos;
                quaterion = Quaternion.Euler(posrot.rot);
            }

            // Setting GamePos also records the spot as fall-back position when IsSafePos accepts
            // it.
            GamePos = pos;
            GameRot = quaterion;

            Debug.Log("<color=aqua>portal reset player pos:" + GamePos + "</color>");
        }

        #region TurnOffGravity And Collider
        /// <summary>
        /// Non-null exactly while each object is attached to the current actor.
        /// </summary>
        TurnOffGravity turnOffActorGravity;
        BoolFalse colliderLocker;

        /// <summary>
        /// Each object is created and attached only if absent, so repeated load-begin calls do not
        /// stack them. Requires actor to be set.
        /// </summary>
        void AddGravityEffector()
        {
            if (turnOffActorGravity == null)
            {
                turnOffActorGravity = new TurnOffGravity();
                actor.AddGravityEffector(turnOffActorGravity);
            }

            if (colliderLocker == null)
            {
                colliderLocker = new BoolFalse();
                actor.AddColliderLocker(colliderLocker);
            }
        }

        /// <summary>
        /// Fields are cleared even when the actor is gone, so the next AddGravityEffector attaches
        /// fresh objects.
        /// </summary>
        void RemoveGravityEffector()
        {
            // prevent loading error;
            if (turnOffActorGravity != null)
            {
                if (actor != null)
                {
                    actor.RemoveGravityEffector(turnOffActorGravity);
                }
                turnOffActorGravity = null;
            }


            if (colliderLocker != null)
            {
                if (actor != null)
                {
                    actor.RemoveColliderLocker(colliderLocker);
                }
                colliderLocker = null;
            }
        }
        #endregion

        /// <summary>
        /// At load begin the actor gets the gravity effector and collider locker, then is moved to
        /// the portal target held by ScenarioModule.
        /// </summary>
        void OnSceneLoadBegin(ScenarioModule.Arg arg)
        {
            if (actor == null)
            {
                return;
            }

            AddGravityEffector();
            DoPortal(ScenarioModule.Self.PortalData);

        }

        /// <summary>
        /// Both stay attached until the load ends.
        /// </summary>
        void OnSceneLoadEnd(ScenarioModule.Arg arg)
        {
            if (actor == null)
            {
                return;
            }

            RemoveGravityEffector();
        }

        /// <summary>
        /// Layout: an int count, then per entry int npcId, double startTime, double duration;
        /// DeserializeBreakUp reads the same.
        /// </summary>
        void SerializeBreakUp(BinaryWriter w)
        {
            w.Write(breakUp.Count);
            for (int i = 0; i < breakUp.Count; i++)
            {
                w.Write(breakUp[i].npcId);
                w.Write(breakUp[i].startTime);
                w.Write(breakUp[i].durationTime);
            }
        }

        void DeserializeBreakUp(BinaryReader r)
        {
            // Archives older than version 9 hold no break-up data, so nothing is read and the list
            // keeps its contents.
            if (Archive.Self.Version >= 9)
            {
                breakUp.Clear();
                int count = r.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    int npcId = r.ReadInt32();
                    double startTime = r.ReadDouble();
                    double durationTime = r.ReadDouble();
                    breakUp.Add(new PlayerBreakUp(npcId, startTime, durationTime));
                }
            }
        }

        /// <summary>
        /// Write order is the file format and must match Deserialize: gender, name, actor id, sleep
        /// recovery, appearance, bag, selected bar index, actor data, limits, break-ups, synthesis
        /// machines.
        /// </summary>
        protected override void Serialize(BinaryWriter w)
        {
            w.Write((int)gender);
            IO.WriteNullableString(w, actor.actorName);
            w.Write(actor.id);

            w.Write(sleepRecover);

            playingActor.Equip.CurApearData.Serialize(w);

            mBag.Serialize(w);
            w.Write(mBag.itemBar.CurUseIndex);

            playingActor.Serialize(w);

            limit.Serialize(w);
            SerializeBreakUp(w);
            SerializeMachine(w);
        }

		/// <summary>
		/// Gender is read first because CreatePlayer picks the actor template from it; CreatePlayer
		/// also makes the new actor playingActor, which the appearance read just after relies on.
		/// </summary>
		protected override void Deserialize(BinaryReader r)
		{
			gender = (Gender)r.ReadInt32 ();
			string name = IO.ReadNullableString (r);
			int id = r.ReadInt32 ();

			sleepRecover = r.ReadSingle();

			Actor player = CreatePlayer (id);
			player.actorName = name;

            playingActor.Equip.CurApearData.Deserialize(r);
			
			// Bag and bar index come before RestoreEquip and the hand refresh, which read them to
			// rebuild equipment modifiers and the held item.
			mBag.Deserialize (r);
			mBag.itemBar.SetCurUseIndex (r.ReadInt32 ());
			RestoreEquip ();
			UpdateActorHoldItem();

			player.Deserialize (r);
            limit.Deserialize(r);
            DeserializeBreakUp(r);
            DeserializeMachine(r);
            // Archives before version 8 get ability points recomputed from level: a level-5 player
            // is given 4.
            if (Archive.Self.Version < 8)
            {
                PlayerAbilityModule.Self.SetTotalPointForFixing(ActorLevel - 1);
            }
            
		}

        /// <summary>
        /// The feature result is added to the base before the actor receives it: 10 exp with an
        /// ExpGain result of 2.4 rounds to 12. GainPoint receives the number of levels gained by
        /// this call, however many.
        /// </summary>
        public void AddExp(int exp, bool showTips = false)
        {
            int preLevel = ActorLevel;
            exp += Mathf.RoundToInt(FeatureModule.Self.ModifyFloat(FeatureType.ExpGain, (float)exp));
            actor.AddExp(exp);
           
            if (preLevel != ActorLevel)
            {
                PlayerAbilityModule.Self.GainPoint(ActorLevel - preLevel);
            }
        }

        #region Follower
        private List<Actor> followers = new List<Actor>();

        /// <summary>
        /// Duplicates are ignored.
        /// </summary>
        public void AddFollower(Actor actor)
        {
            if (!followers.Contains(actor))
            {
                followers.Add(actor);
            }
        }

        public void RemoveFollower(Actor actor)
        {
            if (followers.Contains(actor))
            {
                followers.Remove(actor);
            }
        }

        /// <summary>
        /// Null entries, destroyed actors included, are skipped; the list itself is not pruned
        /// here.
        /// </summary>
        public void TraversalFollower(Action<Actor> action)
        {
            if (action != null)
            {
                for (int i = 0; i < followers.Count; i++)
                {
                    if (followers[i] != null)
                    {
                        action(followers[i]);
                    }
                }
            }
        }
        #endregion

        #region Emotional problems
        /// <summary>
        /// NPC ids confessed to since the last wake-up; cleared by OnPlayerWakeup.
        /// </summary>
        List<int> confession = new List<int>();
        /// <summary>
        /// Active break-up cooldowns; Update removes expired entries and the list is saved with the
        /// archive.
        /// </summary>
        List<PlayerBreakUp> breakUp = new List<PlayerBreakUp>();

        /// <summary>
        /// False if the NPC was already confessed to in this wake cycle or is under a break-up
        /// cooldown.
        /// </summary>
        public bool CanExpress(int npcId)
        {
            if (confession.Contains(npcId))
            {
                return false;
            }
            for (int i = 0; i < breakUp.Count; i++)
            {
                if (breakUp[i].npcId == npcId)
                {
                    return false;
                }
            }
            return true;
        }

		/// <summary>
		/// Only a break-up cooldown blocks engagement; an earlier confession does not.
		/// </summary>
		public bool CanEngagement(int npcId)
		{
            for (int i = 0; i < breakUp.Count; i++)
            {
                if (breakUp[i].npcId == npcId)
                {
                    return false;
                }
            }
            return true;
        }

	    /// <summary>
	    /// Does nothing for an unknown NPC. Otherwise the attempt is recorded whatever the outcome,
	    /// lacking the item included, so CanExpress blocks another try until the player wakes. The
	    /// item is spent before FavorRelationshipUtil decides acceptance.
	    /// </summary>
	    public void Confession(int npcId)
	    {
	        Actor npc = ActorMgr.Self.Get(npcId);
	        if (npc != null)
	        {
	            if (bag.GetItemCount(Confession_ItemID) <= 0)
	            {
	                ConversationManager.Self.AddConversationToCache(DialogUnit.GetDialogOneFromUnitStr(NpcRepository.Self.GetTalkConfessLackItem(npcId)), npc, true);
	            }
	            else
	            {
	                bag.RemoveItem(Confession_ItemID, 1, true);
	                if (!FavorRelationshipUtil.DoExpress(npcId))
	                {
                        ConversationManager.Self.AddConversationToCache(DialogUnit.GetDialogOneFromUnitStr(NpcRepository.Self.GetTalkConfessRefuse(npcId)), npc, true);
	                }
	                else
	                {
                        ConversationManager.Self.AddConversationToCache(DialogUnit.GetDialogOneFromUnitStr(NpcRepository.Self.GetTalkConfessAccept(npcId)), npc, true);
	                }
	            }
	            confession.Add(npcId);
	        }
	    }

        /// <summary>
        /// The NPC is held in conversation with the player while the choice dialog is up; the
        /// dialog receives title, button texts, callback and the player actor id.
        /// </summary>
        public void BreakUp(int npcId)
        {
            Actor tmpActor = ActorMgr.Self.Get(npcId);
            if (tmpActor != null)
            {
                tmpActor.SetConversation(Player.Self.actor, string.Empty, 0, 0);
            }
            // Choice index 0 confirms and adds the cooldown entry. Any other index only releases
            // the NPC and hides the dialog.
            Action<int> doBreakUp = (int index) =>
            {
                if (index == 0)
                {
                    if (EGMgr.Self.IsEngagement(npcId))
                    {
                        EGMgr.Self.CancelEngagement(EGStopType.BreakUp);
                    }

                    FavorRelationshipUtil.DoBreakup(npcId);
                    ConversationManager.Self.AddConversationToCache(DialogUnit.GetDialogOneFromUnitStr(NpcRepository.Self.GetTalkBreakUp(npcId)), ActorMgr.Self.Get(npcId), true);
                    // The cooldown starts now and lasts the TotalSeconds of a GameTimeSpan(7, 0,
                    // 0, 0).
                    breakUp.Add(new PlayerBreakUp(npcId, TimeManager.Self.TotalSecond, new Fenbemex.GameTimeSpan(7, 0, 0, 0).TotalSeconds));
                }
                // Releases the NPC whichever button was chosen.
                if (tmpActor != null)
                {
                    tmpActor.SetConversation(null, string.Empty, 0, 0);
                }

                MessageManager.Instance.Dispatch("HideDialogChoice", null);

            };
            string breakupTitle = string.Format(TextMgr.GetStr(BreakUp_Title_ID), NpcRepository.Self.GetNpcName(npcId));
            string[] btnContents = new string[] { TextMgr.GetStr(BreakUp_Title_Certain), TextMgr.GetStr(BreakUp_Title_Cancel) };

            MessageManager.Instance.Dispatch("ShowDialogChoice", new object[] { breakupTitle, btnContents, doBreakUp, actor.id });
        }
        #endregion

        /// <summary>
        /// Created by InitAttackAssistant in OnLoad; only LockedActor copes with it being null.
        /// </summary>
        PlayerLocker mLocker;
        public Actor LockedActor
        {
            get
            {
                return mLocker != null ? mLocker.LockedActor : null;
            }
        }

        public void LockSpecifiedActor(Actor actor)
        {
            mLocker.LockSpecifiedActor(actor, true);
        }

        public void SwitchLockEnemy()
        {
            mLocker.SwitchOtherLockActor();
        }

        public void LockEnemy()
        {
            mLocker.LockEnemy();
        }

        public void Unlocked()
        {
            mLocker.Unlocked();
        }

        /// <summary>
        /// Enemy filter: never the player, never a dead actor, and only actors whose faction
        /// FactionMgr lets the player's faction attack.
        /// </summary>
        void InitAttackAssistant()
        {
            mLocker = new PlayerLocker();
            mLocker.SetEnemyFilterLogic((item) =>
            {
                if (item == playingActor) { return false; }
                if (!item.alive) { return false; }
                return FactionMgr.Instance.Attack(actor.factionId, item.factionId);
            });
        }

        void UpdateAttackAssistant()
        {
            if (mLocker != null)
            {
                mLocker.Update();
            }
        }

        /// <summary>
        /// Only yaw changes: y is flattened before normalizing, so a target above or below still
        /// turns the actor horizontally.
        /// </summary>
        void FaceTo(Vector3 pos)
        {
            Vector3 dir = pos - actor.gamePos;
            dir.y = 0;
            dir.Normalize();

            actor.motor.RotateToDirection(dir, true);
        }
        #endregion

        #region Control Player 
        /// <summary>
        /// Last camera-relative input direction from Move; Roll uses it as the dodge direction.
        /// </summary>
        Vector3 moveDir;
        /// <summary>
        /// When on, Move forces forward input until stick input above 0.1 turns it off.
        /// </summary>
        bool autoMove = false;
        /// <summary>
        /// Picks Walk over Run when Move is asked for walk/run speed.
        /// </summary>
        bool walk = false;
        /// <summary>
        /// True between StartActionQueue and EndActionQueue; DoMove, DoRotateToTarget and
        /// DoAnimation then queue commands instead of acting.
        /// </summary>
        bool _isCache = false;

        public void ToggleAutoMove()
        {
            autoMove = !autoMove;
        }

        public void ToggleWalkRun()
        {
            walk = !walk;
        }

        /// <summary>
        /// Uses the selected bar item, ignoring any extra hold item.
        /// </summary>
        public bool Use()
        {
            ItemObject itemObject = bag.itemBar.GetCurUseItem();
            return Use(itemObject, true);
        }

        /// <summary>
        /// Spends one unit only when the actor accepts the item. Both multipliers are 1 plus the
        /// feature result, so an EatFood result of 0.2 gives 1.2.
        /// </summary>
        public bool Use(ItemObject item, bool tooltip)
        {
            if (actor == null)
            {
                return false;
            }

            if (item == null || item.Number <= 0)
            {
                return false;
            }

            float prop = 1 + FeatureModule.Self.ModifyFloat(FeatureType.EatFood, 1f);
            float eatBuffTime = 1 + FeatureModule.Self.ModifyFloat(FeatureType.EatBuffTime, 1f);

            if (actor.Eat(item, prop, eatBuffTime, tooltip))
            {
                bag.RemoveItem(item, 1, tooltip, true);

                return true;
            }

            return false;
        }

        public void Jump()
        {
            actor.TryDoAction(ACType.Jump, null);
        }

        /// <summary>
        /// Blocked while the jet pack fires, in scenes with jumping disabled, in the air, or with
        /// integer VP at zero; VP is charged and the camera zoomed only if the dodge starts.
        /// </summary>
        public void Roll()
        {
            // IsEquipedJetPack comes first because JetPackIsFire reads jetPack without a null
            // check.
            if (IsEquipedJetPack && JetPackIsFire) return;
            if (Cyrivan.ModuleNs.Module<ScenarioModule>.Self.CurSceneCfg.JumpDisable)
            {
                return;
            }

            if (actor.IsGround() == false)
            {
                return;
            }

            if (!HasEnoughRollVp())
            {
                return;
            }

            if (actor.TryDoAction(ACType.Dodge, ACTDodgePara.Construct(moveDir)))
            {
                ConsumeRollVp();
                CameraManager.Instance.SendArgumentsToCurrentController("DistanceZoom", new DistanceZoomArg() { Index = 2 });
            }
        }

        /// <summary>
        /// Starts at Max, the value Move uses for standing still, so the first accepted move counts
        /// as a change and sets the camera.
        /// </summary>
        Cyrivan.ActorNs.MoveMode mLastMoveState = Cyrivan.ActorNs.MoveMode.Max;
        public Cyrivan.ActorNs.MoveMode MoveMode { get { return mLastMoveState; } }

        /// <summary>
        /// Needs Camera.main; without it nothing moves and the stored state stays.
        /// </summary>
        public void Move(float h, float v, bool fastRun, bool useWalkRunSpeed)
        {
            if (Camera.main == null)
            {
                return;
            }

            // auto move
            if (autoMove)
            {
                // With auto move on, input above 0.1 on either axis turns it off, yet v is still
                // forced to 1 for this call: h = 0.3 toggles off but moves forward once more, h =
                // 0.05 leaves auto move on.
                float e = 0.1f;
                // break auto move
                if (Mathf.Abs(h) > e || Mathf.Abs(v) > e)
                {
                    ToggleAutoMove();
                }
                v = 1;
            }

            Vector3 dir = new Vector3(h, 0, v);

            Vector3 forward = Camera.main.transform.forward;
            forward.y = 0;
            // Input is rotated into the camera's flattened heading; rotation keeps length, so h =
            // 0, v = 1 gives a unit vector along the camera's horizontal forward, and a
            // half-tilted stick yields RequestSpeed 0.5.
            moveDir = Quaternion.LookRotation(forward.normalized) * dir;

            // Sprinting pauses VP regeneration for this frame even when VP is empty; with VP at or
            // below zero the mode falls back to the walk/run choice.
            if (fastRun)
            {
                StopRecever();

                if (!HasVp())
                {
                    fastRun = false;
                }
            }

            MoveMode moveMode;
            if (fastRun)
            {
                moveMode = Cyrivan.ActorNs.MoveMode.FastRun;
            }
            else if (useWalkRunSpeed)
            {
                moveMode = (walk ? Cyrivan.ActorNs.MoveMode.Walk : Cyrivan.ActorNs.MoveMode.Run);
            }
            else
            {
                moveMode = Cyrivan.ActorNs.MoveMode.Clamp;
            }

            actor.SetFloat("RequestSpeed", moveDir.magnitude);
            
            bool moveSuccess = false;
            
            // Zero input skips both actions, leaving moveSuccess false.
            if (moveDir != Vector3.zero)
            {
                ProfilerSample.BeginSample("try move");
                
                moveSuccess = actor.TryDoAction(ACType.Move, ACTMoveDirPara.Construct(moveDir, true, moveMode, moveDir.magnitude));

                ProfilerSample.EndSample();

                ProfilerSample.BeginSample("try rotate");
                
                actor.TryDoAction(ACType.Rotate, ACTRotateDirPara.Construct(moveDir, true));

                ProfilerSample.EndSample();
            }

            // ConsumeFastRunVp only marks this frame; UpdateVp deducts, so sprinting drains VP
            // only while Move keeps being called.
            if (moveSuccess && fastRun)
            {
                ConsumeFastRunVp();
            }

            // state changed may trigger camera action. so we need check update this state
            MoveMode newMoveMode = MoveMode.Max;
            // FastRun or Run only when the move was accepted; any other accepted move, walking
            // included, counts as Run, and input with a refused move maps to Max like no input.
            if (h != 0 || v != 0)
            {
                if (moveSuccess)
                {
                    if (fastRun) { newMoveMode = MoveMode.FastRun; }
                    else { newMoveMode = MoveMode.Run; }
                }
            }
            else
            {

                newMoveMode = MoveMode.Max;
            }

            // The camera is touched only when the state changes, not every frame.
            if (newMoveMode != mLastMoveState)
            {
                ApplyCamera(newMoveMode);
            }

            mLastMoveState = newMoveMode;
        }

        /// <summary>
        /// Run locks zoom preset 1 and turns CartoonShift off, FastRun locks preset 0 and turns it
        /// on, Max releases both locks and turns it off.
        /// </summary>
        void ApplyCamera(Cyrivan.ActorNs.MoveMode moveState)
        {
            //Enter
            if (moveState == Cyrivan.ActorNs.MoveMode.Run)
            {
                CameraManager.Instance.SendArgumentsToCurrentController("DistanceZoom", new DistanceZoomArg() { Index = 1, IsLocked = true });

                if (CameraManager.Instance.IsEnabledCameraComponent("CartoonShift"))
                {
                    CameraManager.Instance.DisableCameraComponent("CartoonShift");
                }
            }
            else if (moveState == Cyrivan.ActorNs.MoveMode.FastRun)
            {
                CameraManager.Instance.SendArgumentsToCurrentController("DistanceZoom", new DistanceZoomArg() { Index = 0, IsLocked = true });

                if (!CameraManager.Instance.IsEnabledCameraComponent("CartoonShift"))
                {
                    CameraManager.Instance.EnableCameraComponent("CartoonShift");
                }
            }
            else if (moveState == Cyrivan.ActorNs.MoveMode.Max)
            {
                CameraManager.Instance.SendArgumentsToCurrentController(new DistanceZoomArg() { Index = 1, IsExitLocked = true });
                CameraManager.Instance.SendArgumentsToCurrentController(new DistanceZoomArg() { Index = 0, IsExitLocked = true });

                if (CameraManager.Instance.IsEnabledCameraComponent("CartoonShift"))
                {
                    CameraManager.Instance.DisableCameraComponent("CartoonShift");
                }
            }
        }

        /// <summary>
        /// Targeting the player's own actor is refused. The first attack out of battle only enters
        /// battle and returns false, so attacking then needs another input.
        /// </summary>
        bool PreAttack(ISkillReceivable receiver)
        {
            if (ReferenceEquals(receiver, actor))
            {
                return false;
            }

            if (!actor.InBattle)
            {
                actor.EnterBattle();
                return false;
            }

            return true;
        }

        public bool Planting(ISkillReceivable receiver)
        {
            return actor.TryDoAction(ACType.Planting, ACTCastSkillPara.Construct(receiver, -1, null, null));
        }

        public bool CastSkill(ISkillReceivable receiver)
        {
            return actor.TryDoAction(ACType.CastSkill, ACTCastSkillPara.Construct(receiver, -1, null, null));
        }

        public bool CastSkill(ISkillReceivable receiver, int id)
        {
            return actor.TryDoAction(ACType.CastSkill, ACTCastSkillPara.Construct(receiver, id, null, null));
        }

        public bool Attack(ISkillReceivable receiver)
        {
            if (!PreAttack(receiver))
            {
                return false;
            }

            bool res = actor.TryDoAction(ACType.Attack, ACTCastSkillPara.Construct(receiver, -1, null, null));
            if (!res)
            {
                return res;
            }

            // After a successful attack the actor faces a valid target; with none, it faces the
            // enemy LockAroundEnemy returns, if any.
            if (receiver != null && receiver.IsValide())
            {
                FaceTo(receiver.GetPos());
            }
            else
            {
                Actor tmp = mLocker.LockAroundEnemy();
                if (tmp != null) { FaceTo(tmp.gamePos); }
            }

            return res;
        }

        /// <summary>
        ///  对着最近的敌人开枪
        /// </summary>
        public void AutoAimShoot()
        {
            Actor tmp = mLocker.LockAroundEnemy();
            if (tmp != null) { FaceTo(tmp.gamePos); }
        }

        public bool IsSitting()
        {
            if (actor == null)
            {
                return false;
            }

            return actor.IsActionRunning(ACType.Sit);
        }

        public bool StandUp()
        {
            if (actor == null)
            {
                return false;
            }

            return actor.StopAction(ACType.Sit);
        }

        public bool Sit(Seat seat)
        {
            if (actor == null)
            {
                return false;
            }

            if (seat == null)
            {
                return false;
            }

            if (actor.TryDoAction(ACType.Sit, ACTSitPara.Construct(seat)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Outside queue mode the move is tried now and a refusal is silent; in queue mode it is
        /// appended and RunCache retries it until accepted.
        /// </summary>
        public void DoMove(Vector3 targetPos, Cyrivan.ActorNs.MoveMode moveMode = MoveMode.Walk, float slowdownRadius = 0.5f, float arriveRadius = 0.1f, float customSpeed = 0)
        {
            if (!_isCache)
            {
                actor.TryDoAction(ACType.Move, ACTMovePosPara.Construct(targetPos, moveMode, slowdownRadius, arriveRadius, customSpeed));
            }
            else
            {
                actor.DoCommand(ACType.Move, ACTMovePosPara.Construct(targetPos, moveMode, slowdownRadius, arriveRadius, customSpeed));
            }
        }

        public bool DoRotateToTarget(Transform transform)
        {
            if (!_isCache)
            {
                return actor.TryDoAction(ACType.Rotate, ACTRotateTarPara.Construct(transform));
            }
            else
            {
                actor.DoCommand(ACType.Rotate, ACTRotateTarPara.Construct(transform));
                // A queued command reports success at once; whether it runs is known only when
                // RunCache reaches it.
                return true;
            }
        }

        public bool DoAnimation(string animation)
        {
            if (!_isCache)
            {
                return actor.TryDoAction(ACType.Animation, ACTAnimationPara.Construct(animation));
            }
            else
            {
                actor.DoCommand(ACType.Animation, ACTAnimationPara.Construct(animation));
                return true;
            }

        }

        public bool IsActionRunning(ACType actType)
        {
            return actor.IsActionRunning(actType);
        }


        /// <summary>
        /// Stop All Actions, include Move & Rotate
        /// </summary>
        public void DoStopAllAction()
        {
            actor.StopAllAction();
        }

        /// <summary>
        /// Only stop Action, not include Move & Rotate.
        /// </summary>
        /// <param name="actionType"></param>
        public bool DoStopAction(ACType actionType)
        {
            return actor.StopAction(actionType);
        }

        public void ExitBattle()
        {
            actor.ExitBattle();
        }

        /// <summary>
        /// Clears the running action, the current command slot and the queue before starting the
        /// runner, so only commands issued after this call run.
        /// </summary>
        public void StartActionQueue()
        {
            _isCache = true;
            actor.action = null;
            actor.StopAllAction();
            actor.ClearActionQueue();
            TaskRunner.Instance.StopCoroutine(RunCache());
            TaskRunner.Instance.StartCoroutine(RunCache());
        }

        public void EndActionQueue()
        {
            _isCache = false;
        }

        /// <summary>
        /// Runs queued commands one at a time: each is retried every frame until TryDoAction
        /// accepts it, then waited on until it stops running. The loop ends when GetCommand returns
        /// null, so commands queued after the queue drains are not run by this coroutine.
        /// </summary>
        IEnumerator RunCache()
        {
            ActionPara para;
            // The queue starts empty; what the caller queues in this frame is run from the next.
            yield return null;

            while ((para = actor.GetCommand()) != null)
            {
                // actor.action holds the command in progress; null between commands.
                actor.action = para;

                while (!actor.TryDoAction(actor.action.type, actor.action.para))
                {
                    yield return null;
                }

                while (actor.IsActionRunning(actor.action.type))
                {
                    yield return null;
                }

                actor.action = null;
            }

        }

        #endregion

        #region Gender
        Gender gender;

        /// <summary>
        /// Picks appearance units in FreshNudeSkin and male or female equipment paths in GetInfo.
        /// </summary>
        public bool IsMan
        {
            get
            {
                return gender == Gender.Male;
            }
        }

        #region Used for SetPlayerName
        public string ActorName
        {
            get
            {
                if (actor != null)
                {
                    return actor.actorName;
                }
                return string.Empty;
            }
            set
            {
                if (actor != null)
                {
                    actor.actorName = value;
                }
            }
        }

        /// <summary>
        /// Reads actor without a null check, so valid only once a player actor exists.
        /// </summary>
        public int ActorLevel
        {
            get
            {
                return actor.LevelValue;
            }
        }
        #endregion

        public Gender GetGender()
        {
            return gender;
        }

        /// <summary>
        /// With an actor, changing gender swaps the whole actor: the old one is destroyed and a new
        /// one from the other template takes its instance id, position and rotation. Without one
        /// only the field changes, for the next CreatePlayer to use.
        /// </summary>
        public void SetGender(Gender gender)
        {
            this.gender = gender;
            if (actor != null)
            {
                int id = actor.id;
                Vector3 pos = actor.gamePos;
                Quaternion rot = actor.gameRot;

                ActorMgr.Self.Destroy(actor);

                Actor player = CreatePlayer(id);
                player.gamePos = pos;
                player.gameRot = rot;
            }
        }

        public void SetVoiceLineId(int voiceLineId)
        {
            if (actor != null)
            {
                actor.SetVoiceLineId(voiceLineId);
            }
        }

        /// <summary>
        /// Actor template ids indexed by the Gender value as an int, so only Gender values 0 and 1
        /// have an entry.
        /// </summary>
        int[] actorTmplIds = new int[] { 1, 1000 };
        /// <summary>
        /// The gravity effector and collider locker are detached from the old actor before the swap
        /// and attached to the new one after; they stay until OnSceneLoadEnd or the next
        /// CreatePlayer removes them.
        /// </summary>
        public Actor CreatePlayer(int instanceId)
        {
            int actorId = actorTmplIds[(int)gender];
            Actor player = ActorMgr.Instance.CreateActor(instanceId, actorId);

            RemoveGravityEffector();

            SetPlayingActor(player);

            AddGravityEffector();
            return player;
        }
        #endregion

        #region Equip module
        /// <summary>
        /// One equipment modifier per slot, indexed by EEquipSlot, so OnEquip can remove what it
        /// added.
        /// </summary>
        AttrModifier[] modifiers = new AttrModifier[(int)ActorEquip.EEquipSlot.Max];

        /// <summary>
        /// Bag callback: equipping adds the slot's modifier, unequipping removes the stored one,
        /// then appearance is redrawn.
        /// </summary>
        private void OnEquip(bool equip, ActorEquip.EEquipSlot slot)
        {
            if (equip)
            {
                EquipAttr(actor.attribute, bag.EquipSlot.GetItemEquipmentCmpt(slot), slot);
            }
            else
            {
                UnequipaAttr(actor.attribute, slot);
            }
            UpdateAppear();
        }

        /// <summary>
        /// After loading, re-applies a modifier for every occupied slot; EquipAttr's null check
        /// skips empty ones.
        /// </summary>
        void RestoreEquip()
        {
            for (int i = 0; i < (int)ActorEquip.EEquipSlot.Max; i++)
            {
                EquipAttr(actor.attribute, bag.EquipSlot.GetItemEquipmentCmpt((ActorEquip.EEquipSlot)i), (ActorEquip.EEquipSlot)i);
            }

            UpdateAppear();
        }

        /// <summary>
        /// Builds one path per appearance part; parts with no equipment slot, empty slots and, with
        /// the hat option off, the Hair part stay null.
        /// </summary>
        public void UpdateAppear()
        {
            if (actor == null)
            {
                return;
            }

            String[] path = new string[(int)AppearPartEnum.Max];

            for (int i = 0; i < path.Length; ++i)
            {
                if (!Singleton<OptionsMgr>.Self.ShowHat && i == (int)AppearPartEnum.Hair)
                {
                    continue;
                }

                ActorEquip.EEquipSlot eSlot = ActorEquip.AppaerPartEnumToEEquipSlot((AppearPartEnum)i);

                if (eSlot != ActorEquip.EEquipSlot.Max)
                {
                    path[i] = GetInfo(bag.EquipSlot.GetItemEquipmentCmpt(eSlot));
                }
            }

            actor.SetEquipInfo(path);
        }

        /// <summary>
        /// Stores the new modifier in the slot before adding it, replacing the earlier reference.
        /// Returns false for an empty slot or when the equipment creates no modifier.
        /// </summary>
        bool EquipAttr(Attr attr, ItemEquipmentCmpt Equipment, ActorEquip.EEquipSlot slot)
        {
            if (Equipment == null)
            {
                return false;
            }

            modifiers[(int)slot] = Equipment.CreateAttrModifier();

            if (modifiers[(int)slot] == null)
            {
                return false;
            }

            attr.AddModifier(modifiers[(int)slot]);

            return true;
        }

        public bool UnequipaAttr(Attr attr, ActorEquip.EEquipSlot slot)
        {
            if (modifiers[(int)slot] == null)
            {
                return false;
            }

            attr.RemoveModifier(modifiers[(int)slot]);

            return true;
        }

        /// <summary>
        /// Null for an empty slot; otherwise the path for the player's gender.
        /// </summary>
        public string GetInfo(ItemEquipmentCmpt Equipment)
        {
            if (Equipment == null)
            {
                return null;
            }

            return IsMan ? Equipment.EquipmentPathMan : Equipment.EquipmentPathWoman;
        }

        // 收到攻击时，随机玩家一件衣服来减少耐久度
        public void RandomComsumeEquipmentDurability()
        {
            // Picks uniformly among occupied slots: with slots 0, 2 and 5 filled, Range(0, 3)
            // yields 0 to 2 and maps to one of them.
            List<int> avaliableIndexs = new List<int>();
            for(int i = 0; i < (int)ActorEquip.EEquipSlot.Max; i++)
            {
                if (bag.EquipSlot.GetItemEquipmentCmpt((ActorEquip.EEquipSlot)i) != null)
                {
                    avaliableIndexs.Add(i);
                }
            }
            if (avaliableIndexs.Count > 0)
            {
                int randomIndex = UnityEngine.Random.Range(0, avaliableIndexs.Count);
                ActorEquip.EEquipSlot slot = (ActorEquip.EEquipSlot)avaliableIndexs[randomIndex];
                // When durability changes, the slot is unequipped and re-equipped so its modifier
                // is removed and created again.
                if (bag.EquipSlot.GetItemEquipmentCmpt(slot).ComsumeDurability())
                {
                    OnEquip(false, slot);
                    OnEquip(true, slot);
                }
            }
        }
        #endregion

        #region Feature
        void InitFeature()
        {
            FeatureModule.Self.ChangedEvent += OnFeatureChanged;
        }

        /// <summary>
        /// Re-applies all feature bonuses to a newly set actor.
        /// </summary>
        void UpdateFeatureModifier()
        {
            UpdateAttr0();
            UpdateAttr1();
            UpdateBeAttackDmgRatio();
        }

        void UpdateBeAttackDmgRatio()
        {
            if (actor == null)
            {
                return;
            }
            actor.BeAttackDmgRatio = 1f + FeatureModule.Self.ModifyFloat(FeatureType.BeAttackDmg, 1f);
        }

        /// <summary>
        /// Replaces rather than stacks: the previous modifier is removed, then one PlusModifier
        /// with the feature-adjusted VP, CP and HP maxima, attack and defence, each computed from
        /// the actor's raw attribute data, is added.
        /// </summary>
        void UpdateAttr0()
        {
            if (actor == null)
            {
                return;
            }

            if (plusModifier0 != null)
            {
                actor.attribute.RemoveModifier(plusModifier0);
            }

            float vpMax = FeatureModule.Self.ModifyFloat(FeatureType.VpMax, actor.attribute.RawData.VpMax);
            float cpMax = FeatureModule.Self.ModifyFloat(FeatureType.CpMax, actor.attribute.RawData.CpMax);
            float hpMax = FeatureModule.Self.ModifyFloat(FeatureType.HpMax, actor.attribute.RawData.HpMax);
            float attack = FeatureModule.Self.ModifyFloat(FeatureType.Attack, actor.attribute.RawData.Attack);
            float defence = FeatureModule.Self.ModifyFloat(FeatureType.Defence, actor.attribute.RawData.Defence);

            AttrData.Value[] values = new AttrData.Value[] {
                new AttrData.Value { type = AttrType.VpMax, value = vpMax },
                new AttrData.Value { type = AttrType.CpMax, value = cpMax },
                new AttrData.Value { type = AttrType.HpMax, value = hpMax },
                new AttrData.Value { type = AttrType.Attack, value = attack },
                new AttrData.Value { type = AttrType.Defence, value = defence }
            };

            plusModifier0 = new PlusModifier(values);

            actor.attribute.AddModifier(plusModifier0);
        }

        void UpdateAttr1()
        {
            if (actor == null)
            {
                return;
            }

            if (plusModifier1 != null)
            {
                actor.attribute.RemoveModifier(plusModifier1);
            }

            // These have no raw base here; the feature result from 0 alone is the modifier value.
            float critical = FeatureModule.Self.ModifyFloat(FeatureType.Critical, 0f);
            float antiCritical = FeatureModule.Self.ModifyFloat(FeatureType.AntiCritical, 0f);

            AttrData.Value[] values = new AttrData.Value[] {
                new AttrData.Value { type = AttrType.Critical, value = critical },
                new AttrData.Value { type = AttrType.AntiCritical, value = antiCritical }
            };

            plusModifier1 = new PlusModifier(values);

            actor.attribute.AddModifier(plusModifier1);
        }

        /// <summary>
        /// Each feature change rebuilds only the modifier group it affects; other types are
        /// ignored.
        /// </summary>
        void OnFeatureChanged(FeatureType type)
        {
            switch (type)
            {
                case FeatureType.VpMax:
                case FeatureType.CpMax:
                case FeatureType.HpMax:
                case FeatureType.Attack:
                case FeatureType.Defence:
                    UpdateAttr0();
                    break;
                case FeatureType.Critical:
                case FeatureType.AntiCritical:
                    UpdateAttr1();
                    break;
                case FeatureType.BeAttackDmg:
                    UpdateBeAttackDmgRatio();
                    break;
                default:
                    break;
            }
        }

        PlusModifier plusModifier0;
        PlusModifier plusModifier1;

        public FigurePreviewData GetFigurePreviewData()
        {
            return new FigurePreviewData();
        }

        #endregion
        #region Gift

        #region Event
        public event Action<Actor> OnGiveGiftBeginCB;
        public event Action<Actor, int> OnGiveGiftEndCB;
        #endregion

        #region Property
        /// <summary>
        /// Decides which items the gift UI accepts; reset to the IsGift == 1 test after each gift,
        /// so a custom filter lasts one gift.
        /// </summary>
        public Func<ItemObject, bool> FilterGiveGiftFunc = null;
        /// <summary>
        /// Set when an allowed gift went through; the next conversation End event clears the talk
        /// state and resets it.
        /// </summary>
        bool mGiveGiftFlag = false;
        GameObject giftObject;
        #endregion

        #region Method
        public void InitPlayerGiveGift()
        {
            // Default filter: only items whose IsGift equals 1.
            FilterGiveGiftFunc = (item) =>
            {
                return item.ItemBase.IsGift == 1;
            };

            // this init should be done after conversation module called  Init() method.
            TaskRunner.Instance.RunDelayTask(0.2f, false, () =>
            {
                //监听对话End
                ConversationManager.Self.Eventor += OnConversationEventorCBMethod;
            });
        }

        /// <summary>
        /// With no filter every item is allowed.
        /// </summary>
        public bool CanGiveGift(ItemObject item)
        {
            return FilterGiveGiftFunc != null ? FilterGiveGiftFunc(item) : true;
        }

        //npc 今日是否可以送礼
        public bool TodayCanGiveGift(Actor npc)
        {
            //加锁后直接查表
            return FavorManager.Self.CanExecuteFavorBehavior(npc.id, (int)FavorBehaviorEnum.GiveGift);
        }

        /// <summary>
        /// Checks the day's gift allowance once before the UI opens, holds the NPC in conversation,
        /// then hands the give and cancel callbacks to the gift UI. The captured canGiveGift
        /// decides only the talk-state cleanup; ExecuteGiveGift checks again for the chosen item.
        /// </summary>
        public void GiveGift(Actor actor)
        {
            if (actor == null)
            {
                return;
            }

            string cacheActorName = actor.name;

            bool canGiveGift = FavorManager.Self.CanExecuteFavorBehavior(actor.id, (int)FavorBehaviorEnum.GiveGift);
            if (OnGiveGiftBeginCB != null)
                OnGiveGiftBeginCB(actor);

            actor.SetConversation(Player.Self.actor, string.Empty, 0, 0);

            System.Action onGiveGiftFinsihed = () =>
            {
                FilterGiveGiftFunc = (item) =>
                {
                    return item.ItemBase.IsGift == 1;
                };
                actor.SetConversation(null, string.Empty, 0, 0);
            };

            Action<ItemObject> EventDoGive = (item) =>
            {
                if (actor == null)
                {
                    Debug.LogError(string.Format("You give gift npc was the null!, npc name: {0}", cacheActorName));
                    return;
                }

                bool givedGift = ExecuteGiveGift(actor, item);

                // The end callback gets the item's data id, or -1 when nothing was given.
                if (OnGiveGiftEndCB != null)
                    OnGiveGiftEndCB(actor, (givedGift ? item.ItemDataId : -1));

                actor.SetConversation(null, string.Empty, 0, 0);

                // The gift model is attached under the NPC's Gift child after 0.11 s and destroyed
                // 1.7 s later, whether or not the gift was accepted.
                TaskRunner.Instance.RunDelayTask(0.11f, false, () =>
                {
                    //展示送礼
                    Transform node = Utils.GetChild(actor.transform, "Gift");

                    giftObject = GameUtils.AddChildToTransform(node, item.ItemBase.GiftModelPath);

                    //2秒后显示一定时间后删掉 不显示任何玩家对于npc送礼定格反应
                    TaskRunner.Instance.RunDelayTask(1.7f, false, () =>
                    {
                        GameObject.Destroy(giftObject);
                    });
                });

                // Without allowance the talk state is cleared now; otherwise mGiveGiftFlag defers
                // that to the conversation End event.
                if (!canGiveGift)
                {
                    ConversationManager.Self.ClearTalkingState();
                }
                else
                {
                    //送礼成功传入完成事件回调临时标志
                    mGiveGiftFlag = true;
                }

                onGiveGiftFinsihed();
            };
            Action CancelGiveGift = () =>
            {
                onGiveGiftFinsihed();
                ConversationManager.Self.ClearTalkingState();
            };

            MessageManager.Instance.Dispatch("GiveGiftUI", new object[] { EventDoGive, CancelGiveGift });
        }

        //执行送礼
        bool ExecuteGiveGift(Actor giveActor, ItemObject itemObject)
        {
            //送礼行为
            bool sendingGift = false;

            // With gift results on, the item must pass the favour check; the NPC's reply is
            // queued, and unless it is a refusal the item is removed, added to gift history and
            // the Gift animation plays. With results off the item is simply spent and animated.
            if (FavorManager.Self.EnableGiveGiftResult)
            {
                if (FavorManager.Self.CanExecuteFavorBehavior(giveActor.id, (int)FavorBehaviorEnum.GiveGift, itemObject))
                {
                    if (itemObject != null)
                    {
                        GiveGiftResult result = (GiveGiftResult)FavorManager.Self.ExecuteFavorBehavior(giveActor.id, (int)FavorBehaviorEnum.GiveGift, itemObject.ItemBase.ID);

                        DialogOne replyTextDialog = DialogUnit.GetDialogOneFromUnitStr(result.ReplyText);
                        ConversationManager.Self.AddLaterCachedConversation(replyTextDialog, giveActor);
                        //粗糙的判断，如果拒绝收礼则属于用玩家的物品强行加好感的模式4
                        if (result.FeeLevel != FeeLevelEnum.Refuse)
                        {
                            sendingGift = true;

                            bag.RemoveItem(itemObject, 1, false);

                            FavorManager.Self.AddGiftHistory(giveActor.id, itemObject.ItemDataId);

                            //减道具成功播放动作
                            actor.TryDoAction(ACType.Animation, ACTAnimationPara.Construct("Gift"));
                        }
                    }
                }
                else
                {
                    // Not allowed: a simple tip from text 91100009, and nothing is spent.
                    string text = TextMgr.GetStr(91100009);
                    Singleton<TipsMgr>.Instance.Send(text, TipsType.Simple, "送礼");
                    sendingGift = false;
                }
            }
            else
            {
                sendingGift = true;
                bag.RemoveItem(itemObject, 1, false);

                actor.TryDoAction(ACType.Animation, ACTAnimationPara.Construct("Gift"));
            }

            return sendingGift;
        }

        /// <summary>
        /// Only End events matter, and clearing the flag makes the cleanup one-shot.
        /// </summary>
        void OnConversationEventorCBMethod(ConversationManager.Args args)
        {
            if (args.type == ConversationManager.Args.EType.End)
            {

                if (mGiveGiftFlag)
                {
                    ConversationManager.Self.ClearTalkingState();

                    mGiveGiftFlag = false;
                }
            }
        }
        #endregion
        #endregion

        #region HoldItem

        /// <summary>
        /// Drops every hand-item reference without touching the actor or its attribute modifiers.
        /// </summary>
        void ClearHoldItem()
        {
            intervalSkillEquipment = null;
            holdingItemAttrModifier = null;
            holdItemEquipment = null;
            hasExtraHoldItem = false;
            useExtraHoldItemAttr = false;
            extraHoldItem = null;
        }

        public event Action HoldItemChangedEvent;

        public bool HasExtraHoldItem()
        {
            return hasExtraHoldItem;
        }

        /// <summary>
        /// The extra item wins while the flag is set, even when it is null, so HoldExtraItem(null)
        /// empties the hand.
        /// </summary>
        public ItemObject GetHoldItem()
        {
            if (hasExtraHoldItem)
            {
                return extraHoldItem;
            }

            return bag.itemBar.GetCurUseItem();
        }

        /// <summary>
        /// One extra item at a time; a second call is logged and ignored. useAttr decides whether
        /// the extra item's weapon bonus and durability replace the bar item's.
        /// </summary>
        public void HoldExtraItem(ItemObject item,bool useAttr = false)
        {
            if (hasExtraHoldItem)
            {
                Debug.Log("<color=red>already has extra hold item</color>");
                return;
            }

            hasExtraHoldItem = true;
            useExtraHoldItemAttr = useAttr;
            extraHoldItem = item;

            UpdateActorHoldItem();
        }

        /// <summary>
        /// Clearing the flag is enough: GetHoldItem returns to the bar item and the refresh
        /// re-applies it.
        /// </summary>
        public void ReleaseExtraItem()
        {
            if (actor == null)
            {
                return;
            }

            if (!hasExtraHoldItem)
            {
                Debug.LogWarning("has no extra hold item");
                return;
            }

            hasExtraHoldItem = false;
            UpdateActorHoldItem();

        }

        public GameObject HoldingObj { get { return actor.HoldingObj; } }

        /// <summary>
        /// Single refresh point for everything tied to the hand item: weapon skills, mounted model,
        /// two-handed pose, interaction filter, dig data, intend and the interval-skill component,
        /// read from HoldingObj after HoldItem has set it.
        /// </summary>
        void UpdateActorHoldItem()
        {
            if (actor == null)
            {
                return;
            }

            var holdItem = GetHoldItem();

            if (holdItem != null)
            {
                actor.SetWeaponSkillIds(holdItem.ItemBase.SkillIds);
            }
            else
            {
                actor.SetWeaponSkillIds(null);
            }

            if (holdItem != null)
            {
                // An empty hand still calls HoldItem, with null and true, to clear the mount.
                actor.HoldItem(holdItem.ItemBase.GetMountData(), holdItem.ItemBase.AlwaysOnHand);
                actor.HoldInBothHands(holdItem.ItemBase.HoldInBothHands);
            }
            else
            {
                actor.HoldItem(null, true);
                actor.HoldInBothHands(false);
            }

            if (holdItem != null)
            {
                InteractBtnMgr.Self.SetFilterTag(holdItem.ItemBase.InteractFilterTags);
            }
            else
            {
                InteractBtnMgr.Self.SetFilterTag(null);
            }

            GainDigData(holdItem);

            GainIntend(holdItem);
            GainIntervalSkillEquipment(actor.HoldingObj);

            // separate extrahold item and bag.itembar
            if (!hasExtraHoldItem || useExtraHoldItemAttr)
            {
                // Skipped for an extra item without useAttr, so holdItemEquipment and its bonus
                // keep following the bar item.
                if (holdItem != null)
                {
                    holdItemEquipment = holdItem.GetComponent<ItemEquipmentCmpt>();
                }
                else
                {
                    holdItemEquipment = null;
                }

                ApplyHoldItemAttr();
            }

            if (HoldItemChangedEvent != null)
            {
                HoldItemChangedEvent();
            }
        }

        /// <summary>
        /// The held weapon's modifier; ApplyHoldItemAttr removes it before making a new one.
        /// </summary>
        AttrModifier holdingItemAttrModifier;

        /// <summary>
        /// Only weapon-type equipment gives a bonus; other items leave no modifier.
        /// </summary>
        void ApplyHoldItemAttr()
        {
            if (holdingItemAttrModifier != null)
            {
                actor.RemoveAttrModifier(holdingItemAttrModifier);
                holdingItemAttrModifier = null;
            }

            // can not equip use item.
            if (holdItemEquipment == null)
            {
                return;
            }

            if (holdItemEquipment.EquipType != ItemEquipType.Weapon)
            {
                return;
            }

            holdingItemAttrModifier = holdItemEquipment.CreateAttrModifier();
            if (holdingItemAttrModifier == null)
            {
                return;
            }

            actor.AddAttrModifier(holdingItemAttrModifier);
        }

        //Alloc one at most time. 
        IntervalSkillEquipment intervalSkillEquipment;
        /// <summary>
        /// Null when the held object has no such component; otherwise it gets this player as wearer
        /// so its Begin and End come back here.
        /// </summary>
        void GainIntervalSkillEquipment(GameObject holdingObj)
        {
            if (holdingObj == null)
            {
                intervalSkillEquipment = null;
                return;
            }

            intervalSkillEquipment = holdingObj.GetComponent<IntervalSkillEquipment>();

            if (intervalSkillEquipment != null)
            {
                intervalSkillEquipment.SetWearer(this);
            }
        }

        /// <summary>
        /// Called when the player's hit lands. A durability change rebuilds the weapon bonus; a
        /// broken item plays the broken effect, leaves the bag, the hand is refreshed, and every
        /// running action stops.
        /// </summary>
        public void ComsumeHoldItemDurability()
        {
            if (holdItemEquipment == null)
            {
                return;
            }

            if (holdItemEquipment.ComsumeDurability())
            {
                ApplyHoldItemAttr();
            }

            if (holdItemEquipment.IsBroken())
            {
                actor.StartHoldItemBrokenEffect();
                // Comsume zero, just trigger remove event
                Player.Self.bag.RemoveItem(holdItemEquipment.ItemObject, 1, true);

                UpdateActorHoldItem();

                DoStopAllAction();
            }
        }

        /// <summary>
        /// 0 when the hand has no equipment.
        /// </summary>
        public float GetHoldItemDurability()
        {
            if (holdItemEquipment == null)
            {
                return 0;
            }

            return holdItemEquipment.Durability;
        }


        /// <summary>
        /// Forwards to the held tool each call; does nothing when the hand has none.
        /// </summary>
        public void TickHoldItem()
        {
            if (intervalSkillEquipment == null)
            {
                return;
            }

            intervalSkillEquipment.Tick();
        }

        public bool HoldItemIsWorking()
        {
            if (intervalSkillEquipment == null)
            {
                return false;
            }

            return intervalSkillEquipment.Working;
        }

        #region SkillsEquipment.IOperator
        /// <summary>
        /// Dispatches on the tool's type: drill, axe, pickaxe or gun. Drill, axe and pickaxe show
        /// the lack-stamina tooltip and refuse when their check fails; otherwise an action starts
        /// with the matching check and success callbacks. Any other tool returns false.
        /// </summary>
        bool IntervalSkillEquipment.IWearer.Begin()
        {
            VoxelDrill drill = intervalSkillEquipment as VoxelDrill;
            if (drill != null)
            {
                if (!CanDrilling())
                {
                    PlayerOperateModule.Self.SendLackStaminaTooltip();
                    return false;
                }

                bool tryStartResult = actor.TryDoAction(ACType.Drilling, ACTCastSkillPara.ConstructFetch(intervalSkillEquipment.FetchSkillReceiver, -1, CanDrilling, OnSucceedDrilling));
                // The drill also locks zoom preset 3 until End releases it.
                CameraManager.Instance.SendArgumentsToCurrentController("DistanceZoom", new DistanceZoomArg() { Index = 3, IsLocked = true });

                return tryStartResult;
            }

            Axe axe = intervalSkillEquipment as Axe;
            if (axe != null)
            {
                if (!CanCuttree())
                {
                    PlayerOperateModule.Self.SendLackStaminaTooltip();
                    return false;
                }

                return actor.TryDoAction(ACType.Cutree, ACTCastSkillPara.ConstructFetch(intervalSkillEquipment.FetchSkillReceiver, -1, CanCuttree, OnSucceedCuttree));
            }

            PickAxe pickAxe = intervalSkillEquipment as PickAxe;
            if (pickAxe != null)
            {
                if (!CanQuarrying())
                {
                    PlayerOperateModule.Self.SendLackStaminaTooltip();
                    return false;
                }

                return actor.TryDoAction(ACType.DigStone, ACTCastSkillPara.ConstructFetch(intervalSkillEquipment.FetchSkillReceiver, -1, CanQuarrying, OnSucceedQuarrying));
            }

            //自动瞄准的射击。。。先放这里在想在外部加个瞄准器对射击判断
            Gun gun = intervalSkillEquipment as Gun;
            if (gun != null)
            {
                if (!CanShoot())
                {
                    return false;
                }
                //自动瞄准
                bool bAim = actor.TryDoAction(ACType.Shoot, ACTCastSkillPara.Construct(null,-1,CanShoot, OnSucceedShoot));
                if (bAim)
                {
                    Player.Self.AutoAimShoot();
                }
                return bAim;
            }
            return false;
        }

        /// <summary>
        /// Stops the action matching the tool's type; for the drill the zoom lock from Begin is
        /// released.
        /// </summary>
        void IntervalSkillEquipment.IWearer.End()
        {
            if (intervalSkillEquipment is VoxelDrill)
            {
                actor.StopAction(ACType.Drilling);
                CameraManager.Instance.SendArgumentsToCurrentController("DistanceZoom", new DistanceZoomArg() { Index = 3, IsExitLocked = true });
            }
            if (intervalSkillEquipment is Axe)
            {
                actor.StopAction(ACType.Cutree);
            }
            if (intervalSkillEquipment is PickAxe)
            {
                actor.StopAction(ACType.DigStone);
            }
            if(intervalSkillEquipment is Gun)
            {
                actor.StopAction(ACType.Shoot);
            }
        }

        /// <summary>
        /// Stamina check for one chop scaled by the hand item's Rate; with no hand equipment it
        /// logs and refuses.
        /// </summary>
        private bool CanCuttree() {
            if (holdItemEquipment == null) {
                Debug.Log("<color=red>hold nothing, but do cut tree</color>");
                return false;
            }
            // can be operate
            return PlayerOperateModule.Self.HaveEnoughStamina(OperateType.ChopTree, 1, holdItemEquipment.Rate);
        }

        /// <summary>
        /// Same check for quarrying.
        /// </summary>
        private bool CanQuarrying() {
            if (holdItemEquipment == null) {
                Debug.Log("<color=red>hold nothing, but do quarry</color>");
                return false;
            }
            // can be operate
            return PlayerOperateModule.Self.HaveEnoughStamina(OperateType.Quarrying, 1, holdItemEquipment.Rate);
        }

        /// <summary>
        /// Same check for the voxel drill, refusing silently without hand equipment.
        /// </summary>
        private bool CanDrilling() {
            if (holdItemEquipment == null) {
                return false;
            }
            // can be operate
            return PlayerOperateModule.Self.HaveEnoughStamina(OperateType.VoxelDrill, 1, holdItemEquipment.Rate);
        }

        private bool CanShoot()
        {
            return true;
        }

       

        #endregion

        //敲击
        private void OnClashReceiverEvent() {
            // Only hits that reached at least one receiver count.
            if (actor == null || actor.LastReceivers == null || actor.LastReceivers.Length == 0) {
                return;
            }

            // Axe and pickaxe hits grant skill exp and cost stamina scaled by Rate; gun hits do
            // neither; anything else counts as a plain attack with exp and one unit of stamina.
            if (intervalSkillEquipment != null && intervalSkillEquipment is Axe) {
                if (holdItemEquipment != null) {
                    PlayerOperateModule.Self.GainActorExp(OperateType.ChopTree, holdItemEquipment.Rate);
                    //have all check when the skill start
                    PlayerOperateModule.Self.ConsumeStamina(OperateType.ChopTree, 1, holdItemEquipment.Rate);
                }
            }
            else if (intervalSkillEquipment != null && intervalSkillEquipment is PickAxe) {
                if (holdItemEquipment != null) {
                    PlayerOperateModule.Self.GainActorExp(OperateType.Quarrying, holdItemEquipment.Rate);
                    //have all check when the skill start
                    PlayerOperateModule.Self.ConsumeStamina(OperateType.Quarrying, 1, holdItemEquipment.Rate);
                }
            }
            else if(intervalSkillEquipment != null && intervalSkillEquipment is Gun)
            {

            }
            else
            {
                PlayerOperateModule.Self.GainExp(OperateType.Attack);
                PlayerOperateModule.Self.ConsumeStamina(OperateType.Attack, 1);
            }
        }

        //砍伐
        private void OnSucceedCuttree(ISkillReceivable target) {
            MessageManager.Instance.Dispatch("ChopTree", null);
        }

        //开日
        private void OnSucceedQuarrying(ISkillReceivable target) {
            MessageManager.Instance.Dispatch("DigStone", null);
        }

        //钻挖
        private void OnSucceedDrilling(ISkillReceivable target) {
            // Equals(null) also catches a destroyed Unity object behind the interface reference,
            // which a plain null check misses.
            if (target != null && !target.Equals(null)){
                PlayerOperateModule.Self.GainActorExp(OperateType.VoxelDrill, holdItemEquipment.Rate);
                //have all check when the skill start
                PlayerOperateModule.Self.ConsumeStamina(OperateType.VoxelDrill, 1, holdItemEquipment.Rate);
            }
        }

        //射击
        private void OnSucceedShoot(ISkillReceivable target)
        {
        }

        #endregion

        #region Intend
        //已有物品栏直接设置index
        public void SetItembarIndex(int index)
        {
            // Pressing the already selected slot eats it if it is food; another index just changes
            // the selection, whose change event refreshes the hand.
            if (CanChangeItembar())
            {
                if (bag.itemBar.CurUseIndex == index)
                {
                    //吃食物
                    ItemObject io = bag.itemBar.GetCurUseItem();
                    if (io != null && io.ItemBase.ContainsType(ItemType.Food))
                    {
                        Use(io, true);
                    }
                }
                else
                {
                    bag.itemBar.SetCurUseIndex(index);
                }
            }
        }

        /// <summary>
        /// Work and combat actions block switching; otherwise switching is allowed only when
        /// nothing runs or the running action is idle, move or hold.
        /// </summary>
        public bool CanChangeItembar()
        {
            if (actor.IsActionRunning(ACType.Water) ||
                actor.IsActionRunning(ACType.Attack) ||
                actor.IsActionRunning(ACType.CastSkill) ||
                actor.IsActionRunning(ACType.Planting) ||
                actor.IsActionRunning(ACType.Cutree) ||
                actor.IsActionRunning(ACType.DigStone))
            {
                return false;
            }

            if (!actor.HasActionRunning()
                || actor.IsActionRunning(ACType.Idle)
                || actor.IsActionRunning(ACType.Move)
                || actor.IsActionRunning(ACType.Hold))
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// This method use to solve Cutree reset bug.
        /// </summary>
        /// <param name="index"></param>
        void OnActionEnd(int index)
        {
            // Resets the held tool when its closing animation ends; the drill listens for
            // scene_cuttree_end.
            if (index == (int)AnimationIndexEnum.scene_cuttree_end && intervalSkillEquipment is VoxelDrill)
            {
                intervalSkillEquipment.Reset();
            }
            if (index == (int)AnimationIndexEnum.scene_cuttree_0 && intervalSkillEquipment is Axe)
            {
                intervalSkillEquipment.Reset();
            }

            if (index == (int)AnimationIndexEnum.scene_stone_end && intervalSkillEquipment is PickAxe)
            {
                intervalSkillEquipment.Reset();
            }

            if (index == (int)AnimationIndexEnum.shoot && intervalSkillEquipment is Gun)
            {
                intervalSkillEquipment.Reset();
            }
        }
        #endregion

        #region Actor kill event
        /// <summary>
        /// Custom event storage: each subscriber becomes an entry in KillPredict, a veto list
        /// consulted by OnActorKilled.
        /// </summary>
        public event Func<bool> OnPrePlayerKilled
        {
            add
            {
                KillPredict.Add(value);
            }
            remove
            {
                KillPredict.Remove(value);
            }
        }

        public event Action OnPlayerKilled;

        /// <summary>
        /// Every predicate runs, even after one returns false, and OnPlayerKilled fires only if all
        /// returned true. With three predicates where the second returns false, the third still
        /// runs and no event fires; with none registered it fires.
        /// </summary>
        void OnActorKilled(KillEventArg arg)
        {
            bool canKill = true;

            foreach (Func<bool> dele in KillPredict)
            {
                if (!dele())
                {
                    canKill = false;
                }
            }

            if (canKill && OnPlayerKilled != null)
            {
                OnPlayerKilled();
            }
        }

        List<Func<bool>> KillPredict = new List<Func<bool>>();

        // A revived player is back in play: the death menu goes.
        void OnActorRevived(ReviveEventArg arg)
        {
            MessageManager.Instance.Dispatch("PopToUiState", new object[] { UISystemNs.UIStateMgr.StateType.Play });
        }

        /// <summary>
        /// Separate from the scene-load effector so the jet pack and loading each attach and remove
        /// their own.
        /// </summary>
        TurnOffGravity jetPackturnOffActorGravity = new TurnOffGravity();

        public void ChangeHp(float value)
        {
            actor.hp += value;
        }

        public void SetHpAsMax(float percent)
        {
            actor.SetHpAsMax(percent);
        }

        /// <summary>
        /// After reviving, the buff factory is asked for the InvincibleBuffItemId buff; if it
        /// returns null, no buff is added.
        /// </summary>
        public void Revive(float hpRate, float cpRate)
        {
            actor.Revive(hpRate, cpRate);
            BuffItem buffInvincible = Factory.Instance.Create(InvincibleBuffItemId);
            if (buffInvincible != null)
            {
                actor.AddBuff(buffInvincible);
            }
        }
        #endregion

        #region Intend
        const int DefaultIntendId = 0;

        Intend intend;
        public Intend CurIntend
        {
            get
            {
                return intend;
            }
        }

        /// <summary>
        /// An empty hand uses intend 0, otherwise the item's IntendType; a new intend is created
        /// and its filter applied on every hand refresh.
        /// </summary>
        void GainIntend(ItemObject holdItem) {
            int intendType = DefaultIntendId;
            if (holdItem != null) {
                intendType = holdItem.ItemBase.IntendType;
            }
            this.intend = IntendFactory.Instance.Create(intendType);
            this.intend.ApplyFilter();
        }

        const int InvincibleBuffItemId = 1; // ItemID of Invincible buff.

        /// <summary>
        /// Outside gaming, or while jumping, moving or rotating, nothing is tried; otherwise
        /// interaction buttons get the first go when idle, holding, on the jet pack or with nothing
        /// running.
        /// </summary>
        bool TryInteraction(InputSolutionNs.ActionType action)
        {
            if (!GameFlag.Instance.Gaming)
            {
                return false;
            }

            if (actor.IsActionRunning(ACType.Jump)
                || actor.IsActionRunning(ACType.Move)
                || actor.IsActionRunning(ACType.Rotate))
            {
                return false;
            }

            if (!actor.HasActionRunning()
                || actor.IsActionRunning(ACType.Idle)
                || Player.Self.actor.IsActionRunning(ACType.Hold)
                || actor.IsActionRunning(ACType.Jetpack))
            {
                return InteractBtnMgr.Self.TryDoAction(action);
            }

            return false;
        }

        //使用当前Action
        public bool TriggerAction(InputSolutionNs.ActionType type)
        {
            //按住道具时，切换交互模式下的交互
            if (TryInteraction(type))
            {
                return true;
            }

            // Interaction failed or was not allowed, so the current intend handles the action, or
            // false without one.
            if (intend == null)
                return false;

            return intend.DoAction(type);
        }

        //持续执行当前action
        public void TickAction(InputSolutionNs.ActionType type)
        {
            if (intend == null)
                return;
            intend.TickAction(type);
        }
        #endregion

        #region JetPack
        /// <summary>
        /// Mounted jet pack component; null when none is worn.
        /// </summary>
        JetPack jetPack;

        /// <summary>
        /// Starting flight: gravity off through the jet pack's own effector, jetpack action, motor
        /// fly mode, and, from the ground, a lift-off coroutine that replaces any earlier one.
        /// </summary>
        void JetPack.IWearer.BeginChange()
        {
            actor.AddGravityEffector(jetPackturnOffActorGravity);
            actor.TryDoAction(ACType.Jetpack, null);
            actor.motor.FlyStart();
            if (actor.motor.OnGround)
            {
                if (JetPackFirstJumpFixCoroutine != null)
                {
                    TaskRunner.Instance.StopCoroutine(JetPackFirstJumpFixCoroutine);
                }
                JetPackFirstJumpFixCoroutine = TaskRunner.Instance.StartCoroutine(JetPackFirstJumpFix(actor.motor));
            }
        }

        /// <summary>
        /// Handle of the running lift-off coroutine so a new flight can stop it first.
        /// </summary>
        Coroutine JetPackFirstJumpFixCoroutine;

        /// <summary>
        /// Ready if the jetpack action is running and not ended; otherwise only if the actor may
        /// start it.
        /// </summary>
        bool JetPack.IWearer.Prepared()
        {
            if (!actor.IsActionRunning(ACType.Jetpack)
                || actor.GetAction<ACTJetpack>(ACType.Jetpack).IsEnd())
            {
                if (!actor.CanDoAction(ACType.Jetpack))
                {
                    return false;
                }
            }

            return true;
        }

        void JetPack.IWearer.ChangePos(Vector3 deltaPos)
        {
            actor.motor.FlyBySpeed(deltaPos);
        }

        void JetPack.IWearer.EndChange()
        {
            actor.RemoveGravityEffector(jetPackturnOffActorGravity);
        }

        public bool IsEquipedJetPack
        {
            get
            {
                return jetPack != null;
            }
        }

        public Vector2 JetPackDirection
        {
            get; set;
        }

        public bool JetPackIsFire
        {
            get { return jetPack.IsFire; }
        }

        /// <summary>
        /// Instantiates the JetPack resource and mounts it on spine bone 1 of the actor's
        /// FullBodyBipedIK, facing the actor; a second call while one exists does nothing.
        /// </summary>
        void PutOnJetPack()
        {
            if (jetPack != null)
            {
                return;
            }

            GameObject prefab = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("JetPack"));

            var ik = actor.GetComponentInChildren<RootMotion.FinalIK.FullBodyBipedIK>();
            Transform parent = ik.references.spine[1];

            prefab.transform.SetParent(parent, false);
            prefab.transform.forward = actor.transform.forward;
            prefab.transform.localPosition = Vector3.zero;

            jetPack = prefab.GetComponent<JetPack>();
            jetPack.SetWearer(this);
        }

        /// <summary>
        /// Facing coroutine that ToggleJetPack starts and stops on the actor.
        /// </summary>
        Coroutine mJetPackCoroutine;

        /// <summary>
        /// Keeps the pack facing the actor every frame until stopped.
        /// </summary>
        IEnumerator UpdateJetPack()
        {
            while (true)
            {
                jetPack.transform.forward = actor.transform.forward;
                yield return null;
            }
        }

        /// <summary>
        /// Lift-off push over 12 frames, shrinking linearly: frame 0 moves 24·dt up, the last 2·dt,
        /// about 156·dt in total at a steady frame time.
        /// </summary>
        IEnumerator JetPackFirstJumpFix(ActorMotor actorMotor)
        {
            int max = 12;

            for (int i = 0; i < max; i++)
            {
                actorMotor.FlyBySpeed(new Vector3(0, 2 * (max - i) * Time.deltaTime, 0));
                yield return null;
            }
        }

        /// <summary>
        /// Once the destroy completes, Unity's destroyed-object equality makes jetPack compare
        /// equal to null, which IsEquipedJetPack and ToggleJetPack read as no pack.
        /// </summary>
        void GetOffJetPack()
        {
            if (jetPack != null)
            {
                GameObject.Destroy(jetPack.gameObject);
            }
        }

        public void ToggleJetPack()
        {
            if (jetPack == null)
            {
                PutOnJetPack();
                mJetPackCoroutine = actor.StartCoroutine(UpdateJetPack());
            }
            else
            {
                GetOffJetPack();
                if (mJetPackCoroutine != null)
                {
                    actor.StopCoroutine(mJetPackCoroutine);
                }
            }
        }

        public void TickJetPack()
        {
            if (jetPack == null)
            {
                return;
            }

            // The 2D direction maps x to world x and y to world z, with the vertical part set to
            // 0.
            jetPack.Direction = new Vector3(JetPackDirection.x, 0, JetPackDirection.y);
            jetPack.Fire();   
        }
        #endregion

        #region synthesisMachine
        /// <summary>
        /// Saved per machine: int id, position as a JSON string, level as int.
        /// </summary>
        public class SynthesisMachine {
            public int id;
            public Vector3 pos;
            public SynthesisLevelEnum level;
        }

        /// <summary>
        /// Created by AddSynthesisMachine or by loading; null until then.
        /// </summary>
        internal List<SynthesisMachine> synthesisMachines;

        /// <summary>
        /// Per-machine-id flag; ids absent here count as false in CheckMachineFixed.
        /// </summary>
        Dictionary<int, bool> fixedMachine;

        /// <summary>
        /// Layout: int count, then per machine id, JSON position and level, then an int count and
        /// id/bool pairs. With no machine list only the 0 is written and the flag map is skipped.
        /// </summary>
        internal void SerializeMachine(BinaryWriter w) {
            if (synthesisMachines == null) {
                w.Write(0);
                return;
            }
            w.Write(synthesisMachines.Count);

            foreach(var sm in synthesisMachines) {
                w.Write(sm.id);
                w.Write(JsonUtility.ToJson(sm.pos));
                w.Write((int)sm.level);
            }
            if (fixedMachine == null) {
                w.Write(0);
               //全部跑完应该会默认填充的
            }
            else {
                w.Write(fixedMachine.Count);
                foreach(var fm in fixedMachine) {
                    w.Write(fm.Key);
                    w.Write(fm.Value);
                }
            }
        }

        /// <summary>
        /// Replaces both collections, so loading never merges with earlier state.
        /// </summary>
        internal void DeserializeMachine(BinaryReader r) {
            int synthesisCount = r.ReadInt32();
            synthesisMachines = new List<SynthesisMachine>();
            for(int i=0;i< synthesisCount;i++) {
                int id = r.ReadInt32();
                // Position read back from the JSON string SerializeMachine wrote.
                Vector3 pos = JsonUtility.FromJson<Vector3>(r.ReadString());
                SynthesisLevelEnum level = (SynthesisLevelEnum)r.ReadInt32();
                SynthesisMachine sm = new SynthesisMachine() {
                    id = id,
                    level = level,
                    pos = pos
                };
                synthesisMachines.Add(sm);
            }

            // A save written with no machine list ends here, without the fixed-machine count.
            int fixedCount = r.BaseStream.Position < r.BaseStream.Length ? r.ReadInt32() : 0;
            if (fixedMachine==null) {
                fixedMachine = new Dictionary<int, bool>();
            }
            fixedMachine.Clear();
            for (int i = 0; i < fixedCount; i++) {
                int id = r.ReadInt32();
                bool fix = r.ReadBoolean();

                // Dictionary.Add throws if the same id appears twice in the archive.
                fixedMachine.Add(id, fix);
            }
        }

        /// <summary>
        /// Ignores an id or level of -1 and any id already present, so the first registration's
        /// level and position are kept.
        /// </summary>
        public void AddSynthesisMachine(int id, int level, Vector3 pos) {
            if (id == -1 || level == -1) {
                return;
            }
            SynthesisLevelEnum _level = (SynthesisLevelEnum)level;
            SynthesisMachine sm = new SynthesisMachine() {
                id = id,
                level = _level,
                pos = pos
            };
            if (synthesisMachines == null) {
                synthesisMachines = new List<SynthesisMachine>();
            }
            // it allways first come with "fix"
            if (GetSynthesisMachine(id) == null) {
                synthesisMachines.Add(sm);
            }
			
        }

        public SynthesisMachine GetSynthesisMachine(int id) {
            if (synthesisMachines == null) {
                return null;
            }
            foreach(var sm in synthesisMachines) {
                if(sm.id == id) {
                    return sm;
                }
            }
            return null;
        }

        /// <summary>
        /// Creates the map on first use and overwrites an existing entry.
        /// </summary>
        public void FixMachine(int id , bool fix = true) {
            if (fixedMachine == null) {
                fixedMachine = new Dictionary<int, bool>();
            }
            if (fixedMachine.ContainsKey(id)) {
                fixedMachine[id] = fix;
            } else {
                fixedMachine.Add(id, fix);
            }
        }

        /// <summary>
        /// Also creates the map when missing; unknown ids report false.
        /// </summary>
        public bool CheckMachineFixed(int id) {
            if (fixedMachine == null) {
                fixedMachine = new Dictionary<int, bool>();
            }
            if (fixedMachine.ContainsKey(id)) {
                return fixedMachine[id];
            } else {
                return false;
            }
        }
        #endregion

        #region AntiDropImmediate

        /// <summary>
        /// True from BeginCorrect until 2 s later, while the cut-scene lock is held; position
        /// checks pause meanwhile.
        /// </summary>
        bool IsCorrectingPos()
        {
            return cutsceneLocker != null;
        }

        /// <summary>
        /// VP regeneration waits 1.5 s after the last sprint frame or roll.
        /// </summary>
        TimeCd vpRecoverCd = new TimeCd(1.5f);
        /// <summary>
        /// Cut-scene lock for the treasure sequence, kept apart from cutsceneLocker so each owner
        /// removes its own.
        /// </summary>
        BoolTrue cutScene = new BoolTrue();
        /// <summary>
        /// Records the current position as fall-back only when IsSafePos accepts it and it differs
        /// from the stored one.
        /// </summary>
        void AddCurPosAsSafePos()
        {
            if (actor == null)
            {
                return;
            }

            if (!IsSafePos(actor.gamePos))
            {
                return;
            }

            if (safePos == actor.gamePos)
            {
                return;
            }

            safePos = actor.gamePos;
        }

        /// <summary>
        /// Only grounded positions are candidates.
        /// </summary>
        void UpdateSavePos()
        {
            if (actor == null)
            {
                return;
            }

            if (!actor.IsGround())
            {
                return;
            }

            cd.Reset(-1);

            AddCurPosAsSafePos();
        }

        /// <summary>
        /// Every 0.2 s and outside a correction, refreshes the fall-back position, then checks the
        /// current one.
        /// </summary>
        void UpdatePosMaintain()
        {
            cd.Update(Time.deltaTime);

            if (cd.IsTimeOut())
            {
                cd.Reset(-1);

                if (!IsCorrectingPos())
                {
                    UpdateSavePos();
                    CheckPos();
                }
            }
        }

        /// <summary>
        /// Correction happens only in the main scene, and only when IsValidePos finds a
        /// Ground-tagged collider above the player.
        /// </summary>
        void CheckPos()
        {
            if (actor == null)
            {
                return;
            }

            if (safePos == actor.gamePos)
            {
                return;
            }

            //上层或地下不管直接修正
            if (ScenarioModule.Self != null && !ScenarioModule.Self.IsMainScene())
            {
                return;
            }

            if (IsValidePos(actor.gamePos))
            {
                return;
            }

            BeginCorrect(safePos);
        }

        BoolTrue cutsceneLocker;
        /// <summary>
        /// Fades the mask in, holds the CutScene flag, moves the actor to safePos after 1 s and
        /// releases the flag 1 s later; the move reads safePos at that moment.
        /// </summary>
        void BeginCorrect(Vector3 pos)
        {
            cutsceneLocker = new BoolTrue();
            FadeMask.Instance.FadeIn(0, 1, null, true);
            GameFlag.Instance.Add(Flag.CutScene, cutsceneLocker);
            //事件树通过Cutscene标志位实现前置瞬间更新位置
            TaskRunner.Instance.RunDelayTask(1.0f, true, () =>
            {
                actor.gamePos = safePos;

                Debug.LogFormat("<color=aqua>correct player pos:{0}</color>", safePos);

                TaskRunner.Instance.RunDelayTask(1.0f, true, () =>
                {
                    GameFlag.Instance.Remove(Flag.CutScene, cutsceneLocker);
                    cutsceneLocker = null;
                });

            });


        }

        /// <summary>
        /// Runs position maintenance at most every 0.2 s.
        /// </summary>
        TimeCd cd = new TimeCd(0.2f);
        /// <summary>
        /// Shared preallocated buffers for both raycasts; only the first 4 hits are examined.
        /// </summary>
        RaycastHit[] hits = new RaycastHit[4];
        Ray ray = new Ray();

        /// <summary>
        /// The ray starts 100 above and runs 99.5 down, ending 0.5 above pos; any Ground-tagged hit
        /// on mask 16 along that span makes the position invalid.
        /// </summary>
        bool IsValidePos(Vector3 pos)
        {
            ray.origin = pos + Vector3.up * 100;
            ray.direction = Vector3.down;

            int count = Physics.RaycastNonAlloc(ray, hits, 99.5f, 16);

            for (int i = 0; i < count; i++)
            {
                RaycastHit hit = hits[i];

                if (hit.collider.CompareTag("Ground"))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Requires a valid position plus at least one hit on mask 16640 from a ray running from 2
        /// above down to 0.7 below pos.
        /// </summary>
        bool IsSafePos(Vector3 pos)
        {
            if (!IsValidePos(pos))
            {
                return false;
            }

            ray.origin = pos + Vector3.up * 2;
            ray.direction = Vector3.down;

            int count = Physics.RaycastNonAlloc(ray, hits, 2.7f, 16640);

            return count > 0;
        }

        Vector3 safePos;

        #endregion

        #region AntiShake
        /// <summary>
        /// Reset to true at the end of each UpdateVp; Move clears it for a sprinting frame through
        /// StopRecever.
        /// </summary>
        private bool vpRecovering = true;

        /// <summary>
        /// Base VP regenerated per second; the VpRecover feature result is added on top.
        /// </summary>
        const float VpRecover = 15;

        /// <summary>
        /// Base VP per second while sprinting.
        /// </summary>
        const float VpConsumeFastRun = 12;
        bool vpFastRunConsuming = false;

        /// <summary>
        /// Base VP per roll.
        /// </summary>
        const float VpConsumeRoll = 40;
        #endregion

        #region ISleepObject & sleep
        /// <summary>
        /// Fraction of max CP restored on waking; saved with the archive.
        /// </summary>
        const float InitSleepRecover = 0.75f;
        // 睡后体力恢复系数
        float sleepRecover = InitSleepRecover;

        public float PlayerSleepRecover
        {
            get { return sleepRecover; }
            set { sleepRecover = value; }
        }

        public Vector3 GameForward
        {
            get { return actor.Forward; }
        }

        /// <summary>
        /// The setter also offers the new spot as fall-back position, so a teleport through it
        /// becomes the correction target.
        /// </summary>
        public Vector3 GamePos
        {
            get
            {
                return actor.gamePos;
            }
            set
            {
                actor.gamePos = value;
                AddCurPosAsSafePos();
            }
        }

        public Quaternion GameRot
        {
            get
            {
                return actor.gameRot;
            }
            set
            {
                actor.gameRot = value;
            }
        }

        /// <summary>
        /// Wake-up point chosen by home level; without a name or a matching point the position
        /// stays.
        /// </summary>
        void SetPlayerSleepUpPos()
        {
            string wakeUpPoint = HomeUpgradeMgr.Self.GetPlayerWakeUpPoint(HomeModule.Self.HomeLevel);
            if (!string.IsNullOrEmpty(wakeUpPoint))
            {
                ScenarioInfo.PMPoint wakeUpPos = ScenarioInfo.PMInfoMgr.Self.GetInfo<ScenarioInfo.PMPoint>(wakeUpPoint);
                if (wakeUpPos != null)
                {
                    GamePos = wakeUpPos.pos;
                    GameRot = wakeUpPos.rot;
                    Debug.Log("<color=aqua>sleep reset player pos:" + GamePos + "</color>");
                }
            }
        }

        /// <summary>
        /// Turns off NPC focus and, while paused, jumps the camera source 2 behind and 2.1 above
        /// the player.
        /// </summary>
        void ResetCamera()
        {
            CameraManager.Instance.SendArgumentsToComponent("FocusNPC", new CameraFocusCharacterArg() { Enable = false, ForceStopFocus = true });

            CameraManager.Instance.Pause = true;
            CameraManager.Instance.SourceTransform.position = Player.Self.GamePos + -actor.transform.forward * 2f + actor.transform.up * 2.1f;
            CameraManager.Instance.Pause = false;
        }

        /// <summary>
        /// Reposition first so the camera reset uses the wake-up position, then restore HP and CP.
        /// </summary>
        void ISleepObject.EndSleep()
        {
            SetPlayerSleepUpPos();

            ResetCamera();

            SleepStaminaRestore();
        }

        /// <summary>
        /// Plays the tired death animation and clears all actions 4 s later.
        /// </summary>
        void ISleepObject.TiredDown()
        {
            actor.StopAllAction();

            actor.TryDoAction(ACType.Death, ACTAnimationPara.Construct("DeathTired"));
            TaskRunner.Instance.RunDelayTask(4f, false, () =>
            {
                actor.StopAllAction();
            });
        }

        public int IntStamina
        {
            get { return actor.intCp; }
        }

        public float StaminaPercent
        {
            get { return actor.cpPercent; }
        }

        public float Stamina
        {
            get { return actor.cp; }
        }

        /// <summary>
        /// The change is applied first; false only if cp reads below zero afterwards.
        /// </summary>
        public bool ChangeStamina(float value)
        {
            actor.cp += value;

            if (actor.cp < 0)
            {
                return false;
            }

            return true;
        }

        public void SetStaminaAsMax(float percent)
        {
            actor.SetCpAsMax(percent);
        }

        /// <summary>
        /// Sleep fully heals HP; CP goes to PlayerSleepRecover of its max, 75% by default.
        /// </summary>
        void SleepStaminaRestore()
        {
            actor.SetHpAsMax(1f);
            actor.SetCpAsMax(PlayerSleepRecover);
        }
        #endregion

        #region StaminaSystem

        /// <summary>
        /// Sprint frames drain (12 + feature result) VP per second and restart the 1.5 s delay;
        /// otherwise, unless Move paused it, VP regains (15 + feature result) per second once the
        /// delay has run and VP is not full. At 60 fps with no bonus a sprint frame costs 0.2 VP.
        /// Both flags reset each call.
        /// </summary>
        void UpdateVp()
        {
            if (vpFastRunConsuming)
            {
                actor.Vp -= Time.deltaTime * (VpConsumeFastRun + FeatureModule.Self.ModifyFloat(FeatureType.FastRunVpConsume, VpConsumeFastRun));
                vpRecoverCd.Reset();
            }
            else
            {
                if (vpRecovering)
                {
                    vpRecoverCd.Update(Time.deltaTime);
                    if (vpRecoverCd.IsTimeOut())
                    {
                        if (Mathf.Abs(actor.VpPercent - 1) > Mathf.Epsilon)
                        {
                            actor.Vp += Time.deltaTime * (VpRecover + FeatureModule.Self.ModifyFloat(FeatureType.VpRecover, VpRecover));
                        }
                    }
                }
            }

            vpRecovering = true;
            vpFastRunConsuming = false;
        }

        /// <summary>
        /// Integer VP above 0 is enough to roll, even below the roll cost.
        /// </summary>
        bool HasEnoughRollVp()
        {
            return actor.IntVp > 0;
        }

        void ConsumeRollVp()
        {
            if (!HasEnoughRollVp())
            {
                return;
            }

            actor.Vp -= VpConsumeRoll + FeatureModule.Self.ModifyFloat(FeatureType.RollVpConsume, VpConsumeRoll);
            vpRecoverCd.Reset();
        }


        bool HasVp()
        {
            return actor.Vp > 0;
        }

        void ConsumeFastRunVp()
        {
            vpFastRunConsuming = true;
        }

        void StopRecever()
        {
            vpRecovering = false;
        }

        #endregion

        #region Kickbox
        public void KickBox()
        {
            actor.motor.PlayAnimation("KickBox", 0.1f);
        }
        #endregion

        #region Treasure
        /// <summary>
        /// Ignored while a Treasure-tagged animation plays, so repeated calls do not stack
        /// sequences.
        /// </summary>
        public void ShowTreasure(int id) {
            if (actor == null) { return; }
            if (actor.IsActionRunning(ACType.Animation) && actor.GetAction<ACTAnimation>(ACType.Animation).IsAnimTag("Treasure"))
                return;
            actor.StartCoroutine(Treasure(id));
        }

        IEnumerator Treasure(int id) {
            // 增加CutScene标志位
            HoldExtraItem(null);
            // HoldExtraItem(null) just before this empties the hand for the sequence;
            // ReleaseExtraItem below brings the bar item back.
            GameFlag.Instance.Add(Flag.CutScene, cutScene);
            // 设置镜头Source高度
            Vector3 camPos = actor.motor.transform.position 
                + -actor.motor.transform.forward.normalized * focusDis 
                + actor.motor.transform.up * focusHeight;
            // 设置镜头角度
            Quaternion rot = Quaternion.LookRotation(actor.motor.transform.forward);
            // 设置宝物数据;
            MessageManager.Instance.Dispatch("TreasureData", new object[] { id }, DispatchType.MANUAL);
            // - 角色正面看宝物
            CameraManager.Instance.SendArgumentsToComponent("StartFocus",
                new CameraStartFocusArg().StartFocusConf(true, camPos, rot ));
            // 做动作


            if (actor != null)
            {
                actor.TryDoAction(ACType.Animation, ACTAnimationPara.Construct("Treasure"));
            }
            
            // Waits until no animation action runs or the actor is gone, then restores the hand,
            // the flag, the treasure effect and the camera focus.
            while (actor!=null&&actor.IsActionRunning(ACType.Animation))
            {
                yield return null;
            }

            ReleaseExtraItem();
            GameFlag.Instance.Remove(Flag.CutScene, cutScene);

            if (actor != null && actor.animCtrl != null && actor.animCtrl.animEffect != null)
            {

                actor.animCtrl.animEffect.HideTreasure();
            }
            
            
            CameraManager.Instance.SendArgumentsToComponent("StartFocus", new CameraStartFocusArg().StopFocusConf(true));

        }
        #endregion

        #region Dig
        const float DefaultDigDistance = 5;
        /// <summary>
        /// Default dig radius in grid cells when the hand item has no equipment component.
        /// </summary>
        const int DefaultDigGirdCount = 3;
        /// <summary>
        /// Default dig intensity in the same case.
        /// </summary>
        const float DefaultDigIntensity = 50;

        public float DigRadius
        {
            get; private set;
        }

        public float DigIntensity
        {
            get; private set;
        }

        /// <summary>
        /// Reset to the defaults on each hand refresh, then taken from the hand item's equipment
        /// when it has some.
        /// </summary>
        void GainDigData(ItemObject weapon)
        {
            DigRadius = DefaultDigGirdCount;
            DigIntensity = DefaultDigIntensity;

            if (weapon != null)
            {
                ItemEquipmentCmpt cmpt = weapon.GetComponent<ItemEquipmentCmpt>();
                if (cmpt != null)
                {
                    DigRadius = cmpt.DigGridCount;
                    DigIntensity = cmpt.DigIntensity;
                }
            }
        }
        #endregion
    }
}

/*
 * Tracks a favor value per NPC and routes every change through shared tip, sound, relationship and
 * save handling. Each entry is a FavorObject in mFavorDict, keyed by the same id the NPC
 * repository uses. FavorObject.GainFavorValue calls back into ShowFavorChangeTips and raises its
 * own event, and this manager relays that event. Conversation events mark an NPC's first meeting.
 * A wake-up event from the sleep module advances each object's day counter. Serialize and
 * Deserialize must read and write fields in the same order, and recordVersion must be set before
 * any FavorObject is read.
 */
#region Using Statements

using System;
using System.IO;
using System.Collections.Generic;
using LinqTools;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.ArchiveNs;
using Cyrivan.AudioNs;
using Cyrivan.Conversations;
using Cyrivan.MessageSystem;
using Cyrivan.ModuleNs;
using Cyrivan.NpcRepositoryNs;
using Cyrivan.PeEntityExtNs;
using Cyrivan.PeEntityExtNs.ModuleSetExt;
using Cyrivan.PeEntityExtNs.RelationDataExt;
using Cyrivan.TipsNs;
using UnityEngine;

#endregion

namespace Cyrivan.FavorSystemNs
{
    /// <summary>
    /// OnLoad subscribes to events of the sleep and conversation modules listed here, and NPC data
    /// comes from the NPC repository.
    /// </summary>
    [ModuleRequire(typeof(NpcRepository), typeof(FavorConfCreator), typeof(SleepModule), typeof(ConversationManager))]
    public class FavorManager : ArchivableModule<FavorManager>
    {
        /// <summary>
        /// The SFX tip sound plays only when both SFX flags are true. GiveGiftToAllFavorObject
        /// turns off only this first flag, and only for a moment.
        /// </summary>
        private bool mEnableSFXTips;
        public bool EnableSFXTips
        {
            get { return mEnableSFXTips; }
            set { mEnableSFXTips = value; }
        }

        private bool mEnableSFXTips2;
        public bool EnableSFXTips2
        {
            get { return mEnableSFXTips2; }
            set { mEnableSFXTips2 = value; }
        }

        /// <summary>
        /// UI tips need both UI flags to be true. This first flag alone also controls the call to
        /// MultiNpcTipsDetection in ShowFavorChangeTips.
        /// </summary>
        private bool mEnableUITips;
        public bool EnableUITips
        {
            get { return mEnableUITips; }
            set { mEnableUITips = value; }
        }

        private bool mEnableUITips2;
        public bool EnableUITips2
        {
            get { return mEnableUITips2; }
            set { mEnableUITips2 = value; }
        }

        private bool mEnableGiveGiftResult;
        public bool EnableGiveGiftResult
        {
            get { return mEnableGiveGiftResult; }
            set { mEnableGiveGiftResult = value; }
        }

        /// <summary>
        /// When false, GainFavorValue drops any gain tagged with the GiveGift behaviour type.
        /// </summary>
        private bool mEnableGiveGiftGainFavorValue;
        public bool EnableGiveGiftGainFavorValue
        {
            get { return mEnableGiveGiftGainFavorValue; }
            set { mEnableGiveGiftGainFavorValue = value; }
        }

        /// <summary>
        /// When false, GainFavorValue drops any gain tagged with the Dialog behaviour type.
        /// </summary>
        private bool mEnableDialogGainFavorValue;
        public bool EnableDialogGainFavorValue
        {
            get { return mEnableDialogGainFavorValue; }
            set { mEnableDialogGainFavorValue = value; }
        }

        #region vars

        /// <summary>
        /// Ids whose favor changes are ignored. The List allows duplicates, and Remove drops only
        /// the first match, so an id added twice needs two removals.
        /// </summary>
        private List<int> mBlackList;
        /// <summary>
        /// The manager is subscribed to the value-change event of each object in this dictionary,
        /// from CreateFavorObject until RemoveFavorObject.
        /// </summary>
        private Dictionary<int, FavorObject> mFavorDict;
        protected Dictionary<int, FavorObject> FavorDict { get { return mFavorDict; } }

        /// <summary>
        /// The version read from the save. FavorObject.Deserialize checks it to decide whether gift
        /// history is present, so it is set before any object is read.
        /// </summary>
        public int recordVersion;
        #endregion

        #region Callback

        /// <summary>
        /// Relays each object's change as (object, behaviour type, requested delta). The type is -1
        /// when GainFavorValue was called without one.
        /// </summary>
        public event Action<FavorObject, int, int> OnFavorObjectValueChangeCB;
        #endregion

        #region Operators

        /// <summary>
        /// Returns false for ids with no favor object, so an unknown NPC never counts as a first
        /// meeting.
        /// </summary>
        public bool IsDebut(int actorID)
        {
            if (!mFavorDict.ContainsKey(actorID))
                return false;

            return mFavorDict[actorID].IsDebut;
        }

        /// <summary>
        /// An NPC is shown in favor lists only if repository data exists and its addLike is
        /// non-zero.
        /// </summary>
        public bool ShowNpcFavor(int npcId)
        {
            var data = Module<NpcRepository>.Self.GetNpcData(npcId);

            if (data == null || data.addLike == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Blacklisted ids are ignored. So are NPCs that ShowNpcFavor would hide: those with no
        /// data or an addLike of 0.
        /// </summary>
        public bool IgnoreFavorChange(int npcId)
        {
            if (mBlackList.Contains(npcId))
                return true;

            var data = Module<NpcRepository>.Self.GetNpcData(npcId);

            if (data == null || data.addLike == 0)
                return true;

            return false;
        }

        /// <summary>
        /// Clears the first-meeting flag so the new-meet message is sent only once. Unknown ids are
        /// ignored.
        /// </summary>
        public void DebutProcess(int actorID)
        {
            if (!mFavorDict.ContainsKey(actorID))
                return;

            FavorObject favorObj = mFavorDict[actorID];
            favorObj.IsDebut = false;
        }

        public void AddToBlackList(int favorID)
        {
            mBlackList.Add(favorID);
        }

        public void RemoveToBlackList(int favorID)
        {
            mBlackList.Remove(favorID);
        }

        public bool IsBlackListContain(int favorID)
        {
            return mBlackList.Contains(favorID);
        }

        public bool IsContainFavorObject(int favorID)
        {
            return mFavorDict.ContainsKey(favorID);
        }

        public FavorObject GetFavorObject(int favorID)
        {
            if (!mFavorDict.ContainsKey(favorID))
                return null;

            return mFavorDict[favorID];
        }

        public FavorObject[] GetAllFavorObjects()
        {
            return mFavorDict.Select(m => m.Value).ToArray();
        }

        /// <summary>
        /// Filters the same way ShowNpcFavor does. GiveGiftToAllFavorObject uses this list to
        /// choose its targets.
        /// </summary>
        public FavorObject[] GetAllShowFavorObjects()
        {
            return mFavorDict.Values.ToList().FindAll(it => ShowNpcFavor(it.ID)).ToArray();
        }
        #endregion

        #region FavorObject

        /// <summary>
        /// Sets the starting value directly, without clamping or tips. It then lets
        /// FavorRelationshipUtil adjust the relationship, raising it for values of 0 or more and
        /// lowering it for negative values. This happens before the object is stored.
        /// </summary>
        public FavorObject CreateFavorObject(int id, int npcType, int baseFavorValue)
        {
            FavorObject favorObj = new FavorObject(id, npcType);
            favorObj.FavorValue = baseFavorValue;
            favorObj.OnFavorValueChangeCB += OnFavorValueChangedCBMethod;

            if (favorObj.FavorValue >= 0) // Upgrade FavorRelationship
                FavorRelationshipUtil.TryUpgradeRelationShip(favorObj, false, false);
            if (favorObj.FavorValue < 0) // Downgrade FavorRelationship
                FavorRelationshipUtil.TryDowngradeRelationShip(favorObj, false, false);

            // Dictionary.Add throws on a duplicate id, so each id can be created only once until
            // it is removed.
            mFavorDict.Add(id, favorObj);

            return favorObj;
        }

        public void InitFavorObject(int id, params object[] args)
        {
            FavorObject favorObj = mFavorDict[id];
            favorObj.Init(args);
        }

        /// <summary>
        /// Unsubscribes before removing, so the manager stops relaying changes from this object.
        /// </summary>
        public void RemoveFavorObject(int actorID)
        {
            if (!mFavorDict.ContainsKey(actorID))
                return;

            FavorObject favorObj = mFavorDict[actorID];
            favorObj.OnFavorValueChangeCB -= OnFavorValueChangedCBMethod;

            mFavorDict.Remove(actorID);
        }
        #endregion

        #region FavorBehavior

        public bool CanExecuteFavorBehavior(int actorID, int behaviorID, params object[] args)
        {
            if (!mFavorDict.ContainsKey(actorID))
                return false;

            FavorObject favorObj = mFavorDict[actorID];
            // Picks the first behaviour in the object's list whose ID matches.
            IFavorBehavior favorBehavior = favorObj.FavorBehaviorList.FirstOrDefault(m => m.ID == behaviorID);

            return favorBehavior.CanExecute(favorObj, args);
        }

        /// <summary>
        /// Looks up the behaviour the same way and returns whatever its Execute returns.
        /// </summary>
        public object ExecuteFavorBehavior(int actorID, int behaviorID, params object[] args)
        {
            FavorObject favorObj = mFavorDict[actorID];
            if (favorObj == null)
            {
                RemoveFavorObject(actorID);
                return null;
            }

            IFavorBehavior favorBehavior = favorObj.FavorBehaviorList.FirstOrDefault(m => m.ID == behaviorID);

            return favorBehavior.Execute(favorObj, args);
        }
        #endregion

        #region GainFavorValue
        
        /// <summary>
        /// Passes -1 as the behaviour type, so neither the gift gate nor the dialog gate below
        /// matches it, unless either enum value is -1.
        /// </summary>
        public void GainFavorValue(int actorID, int gainValue,bool showChangeTips = true)
        {
            GainFavorValue(actorID, -1, gainValue,showChangeTips);
        }

        /// <summary>
        /// The checks run in order: the ignore rules first, then the per-behaviour enable flags.
        /// Only then does the object clamp the value, show tips, step the relationship and raise
        /// its event.
        /// </summary>
        public void GainFavorValue(int actorID, int behaviourType, int gainValue, bool showChangeTips = true)
        {
            if (IgnoreFavorChange(actorID))
                return;

            if (behaviourType == (int)EFavorBehaviorId.GiveGift && !mEnableGiveGiftGainFavorValue)
                return;

            if (behaviourType == (int)EFavorBehaviorId.Dialog && !mEnableDialogGainFavorValue)
                return;

            FavorObject favorObj = mFavorDict[actorID];
            favorObj.GainFavorValue(behaviourType, gainValue,showChangeTips);
        }

        /// <summary>
        /// Stores each item id once per NPC. It does nothing if the NPC has no favor object.
        /// </summary>
        public void AddGiftHistory(int npcId, int itemId)
        {
            var favorObj = GetFavorObject(npcId);
            if (favorObj != null && !favorObj.giftHistory.Contains(itemId))
                favorObj.giftHistory.Add(itemId);
        }
        #endregion

        #region Common

        /// <summary>
        /// Event handlers are attached here, at load. OnRelease detaches them.
        /// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();

            Module<ConversationManager>.Self.Eventor += OnConversationManagerEventorCBMethod;
			Module<SleepModule>.Self.PlayerWakeUpBeforeArchiveEvent += OnDayBeginBeforeArchive;
        }

        /// <summary>
        /// All tip and gain flags start enabled, and the collections are created before
        /// FavorManagerConf.Conf receives this manager.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            mEnableGiveGiftResult = true;

            mEnableGiveGiftGainFavorValue = true;

            mEnableDialogGainFavorValue = true;

            mEnableSFXTips = true;
            mEnableSFXTips2 = true;

            mEnableUITips = true;
            mEnableUITips2 = true;

            mBlackList = new List<int>();
            mFavorDict = new Dictionary<int, FavorObject>();

            FavorManagerConf.Conf(this);
        }

        /// <summary>
        /// Empties both collections but keeps their instances.
        /// </summary>
        protected override void OnTerminate()
        {
            base.OnTerminate();

            mBlackList.Clear();
            mFavorDict.Clear();
        }

        /// <summary>
        /// Unsubscribes only from module instances that are not null.
        /// </summary>
        protected override void OnRelease()
        {
            base.OnRelease();

            if (null != Module<Conversations.ConversationManager>.Self)
            {
                Module<Conversations.ConversationManager>.Self.Eventor -= OnConversationManagerEventorCBMethod;
            }

            if (null != Module<SleepModule>.Self)
            {
                Module<SleepModule>.Self.PlayerWakeUpBeforeArchiveEvent -= OnDayBeginBeforeArchive;
            }
        }

		/// <summary>
		/// Runs when the sleep module raises its wake-up event, before the archive. Each object
		/// runs its behaviours' day-end handling, and its no-communication counter goes up by one.
		/// </summary>
		void OnDayBeginBeforeArchive()
		{
			foreach (var favor in mFavorDict.Values)
			{
				favor.OnDayFinished ();
			}
		}

        /// <summary>
        /// Save layout: the current version, then the blacklist count and its ids, then the entry
        /// count. Each entry is written as its key followed by the object's own data, which repeats
        /// the ID.
        /// </summary>
        protected override void Serialize(BinaryWriter w)
        {
            // Record version
            w.Write(FavorConstants.CurVersion);

            // BlackList
            w.Write(mBlackList.Count);
            foreach (var item in mBlackList)
            {
                w.Write(item);
            }

            // FavorDict
            w.Write(mFavorDict.Keys.Count);
            foreach (var item in mFavorDict.Keys)
            {
                w.Write(item);
                mFavorDict[item].Serialize(w);
            }
        }

        /// <summary>
        /// Replaces the blacklist. It loads saved data only into objects already in the dictionary,
        /// so the objects must be created before loading.
        /// </summary>
        protected override void Deserialize(BinaryReader r)
        {
            // Record version
            recordVersion = r.ReadInt32();

            // BlackList
            mBlackList = new List<int>();
            // The blacklist count and its ids come first.
            var tmpCount = r.ReadInt32();
            for (int i = 0; i < tmpCount; i++)
            {
                mBlackList.Add(r.ReadInt32());
            }

            // FavorDict
            tmpCount = r.ReadInt32();
            for (int i = 0; i < tmpCount; i++)
            {
                int tmpID = r.ReadInt32();
                // For ids with a live object, the saved data goes into it. The influence manager
                // then receives the loaded relationship.
                if (mFavorDict.ContainsKey(tmpID))
                {
					mFavorDict[tmpID].Deserialize(r);
                    Module<FavorInfluenceManager>.Self.UpdateInfluence(tmpID, mFavorDict[tmpID].Relationship);
                }
                else
                {
                    // Saved entries with no live object are read into a throwaway object, so the
                    // reader stays aligned for the entries that follow.
                    FavorObject tObj = new FavorObject();
                    tObj.Deserialize(r);
                }
            }
        }
        #endregion

        #region UITips

        /// <summary>
        /// Sends a favor tip with the NPC's actor icon and the change amount. A zero change sends
        /// nothing.
        /// </summary>
        void FavorValueChangeUITips(FavorObject favorObj,int changeValue)
        {
            if (changeValue == 0)
                return;

            var npcData = Module<NpcRepository>.Self.GetNpcData(favorObj.ID);
            string icon = Module<ActorMgr>.Self.GetActorInfo(npcData.actorId).icon;

            // The value has already been applied when this runs, so this branch is a decrease that
            // left the value at zero. It sends the change tip and then a second text tip with a
            // change of 0.
            if (favorObj.FavorValue == 0 && changeValue < 0)
            {
                Singleton<TipsMgr>.Instance.Send(null, TipsType.Favor, icon, changeValue, false);
                Singleton<TipsMgr>.Instance.Send(TextMgr.GetStr(100257), TipsType.Favor, icon, 0, false);
            }
            else
                Singleton<TipsMgr>.Instance.Send(null, TipsType.Favor, icon, changeValue, false);
        }
        #endregion

        #region SFXTips

        /// <summary>
        /// Chooses the sound by the change alone. A change of 50 or more plays effect 49, 0 to 49
        /// plays 48, and a negative change plays 51. For example, +20 plays 48 and a change of 0
        /// also plays 48.
        /// </summary>
        void FavorValueChangeSFXTips(FavorObject favorObj, int changeValue)
        {
            int oldValue = favorObj.FavorValue;
            int newValue = favorObj.FavorValue + changeValue;

            if (changeValue >= 50)
            {
                Debug.Log("Play Effect 2D: " + 49);
                Module<AudioModule>.Self.PlayEffect2D(49);
            }
            else if (changeValue >=0)
            {
                Debug.Log("Play Effect 2D: " + 48);
                Module<AudioModule>.Self.PlayEffect2D(48);
            }
            else
            {
                Debug.Log("Play Effect 2D: " + 51);
                Module<AudioModule>.Self.PlayEffect2D(51);
            }
        }
        #endregion

        /// <summary>
        /// Forwards every object's value-change event to subscribers of OnFavorObjectValueChangeCB.
        /// </summary>
        void OnFavorValueChangedCBMethod(FavorObject favorObj, int type, int changeValue)
        {
            if (null != OnFavorObjectValueChangeCB)
            {
                OnFavorObjectValueChangeCB(favorObj, type, changeValue);
            }
        }

        /// <summary>
        /// FavorObject.GainFavorValue calls this after the clamped value is stored. UI and SFX tips
        /// each need both of their flags.
        /// </summary>
        public void ShowFavorChangeTips(FavorObject favorObj, int changeValue)
        {
            if (mEnableUITips && mEnableUITips2)
                FavorValueChangeUITips(favorObj, changeValue);
            if (mEnableSFXTips && mEnableSFXTips2)
                FavorValueChangeSFXTips(favorObj, changeValue);

            if (mEnableUITips && changeValue != 0)
                MultiNpcTipsDetection(favorObj.FavorValue > 0);
        }

        /// <summary>
        /// An End event sends ShowNewMeet with an empty name and title, no action and a trailing
        /// false. Any other event type triggers the first-meeting message, but only for an actor
        /// still flagged as debut.
        /// </summary>
        void OnConversationManagerEventorCBMethod(ConversationManager.Args args)
        {
            switch (args.type)
            {
                case ConversationManager.Args.EType.End:
                    {
                        MessageManager.Instance.Dispatch("ShowNewMeet", new object[] { string.Empty, string.Empty, null, args.actorId, false }, DispatchType.IMME, 2f);
                        break;
                    }
                default:
                    {
                        if (IsDebut(args.actorId))
                        {
                            // Built now but run by whoever receives the message. It checks
                            // ShowNpcFavor at that time before sending the favor tip with the
                            // actor's name.
                            Action cachedAction = () =>
                            {
                                if (ShowNpcFavor(args.actorId))
                                {
                                    var actor = Module<ActorMgr>.Self.Get(args.actorId);
                                    var actorInfo = Module<ActorMgr>.Self.GetActorInfo(actor.tmpltId);
                                    Singleton<TipsMgr>.Instance.Send(string.Format(TextMgr.GetStr(130054), actor.actorName), TipsType.Favor, actorInfo.icon, 0, false);
                                }
                            };
                            var npcData = Module<NpcRepository>.Self.GetNpcData(args.actorId);
                            var name = TextMgr.GetStr(npcData.nameID);
                            var title = TextMgr.GetStr(npcData.identity);
                            MessageManager.Instance.Dispatch("ShowNewMeet", new object[] { name, title, cachedAction, args.actorId }, DispatchType.IMME, 2f);

                            // Clearing the flag right after dispatch stops later conversation
                            // events from sending the message again.
                            DebutProcess(args.actorId);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Resets the object's no-communication day counter to zero.
        /// </summary>
        public void HasCommunicated(int actorID)
        {
            FavorObject favorObj = mFavorDict[actorID];
            if (favorObj == null)
            {
                RemoveFavorObject(actorID);
                return;
            }

            favorObj.HasCommunicated();
        }

        /// <summary>
        /// Applies one change to every shown NPC, with a single city-wide tip and one sound in
        /// place of a tip and sound per NPC.
        /// </summary>
        public void GiveGiftToAllFavorObject(int favorValue)
        {
            var mMemUITips = mEnableUITips;
            var mMemSFXTips = mEnableSFXTips;

            // 送礼时不显示个人的好感变化
            mEnableUITips = false;
            mEnableSFXTips = false;

            // This one aggregate tip uses the total change passed in.
            Singleton<TipsMgr>.Instance.Send(null, TipsType.Favor, "headIcon/prompt_city", favorValue, false, true);

            var favorObjArr = GetAllShowFavorObjects();
            foreach (FavorObject favorObj in favorObjArr)
            {
                // Skips NPCs not yet met. GainFavorValue still applies the blacklist and addLike
                // rules, and uses behaviour type -1.
                if (!favorObj.IsDebut)
                    GainFavorValue(favorObj.ID, favorValue);
            }

            // A positive change plays 48 and a negative one plays 51. A change of 0 plays nothing.
            if (favorValue > 0)
                Module<AudioModule>.Self.PlayEffect2D(48);
            else if (favorValue < 0)
                Module<AudioModule>.Self.PlayEffect2D(51);

            // Restores the caller's flag values. The temporary disable affects only this call.
            mEnableUITips = mMemUITips;
            mEnableSFXTips = mMemSFXTips;
        }

        public void MultiNpcTipsDetection(bool isRising)
        {
        }
    }
}

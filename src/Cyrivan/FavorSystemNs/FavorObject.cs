/*
 * Holds one NPC's favor state: a clamped value, a relationship level, a first-meeting flag, a
 * no-communication day counter, gift history and a list of behaviours. GainFavorValue clamps the
 * value and asks FavorManager to show tips. It then lets FavorRelationshipUtil step the
 * relationship and raises OnFavorValueChangeCB, which FavorManager relays. Serialize and
 * Deserialize use the same field order, and reading gift history depends on
 * FavorManager.recordVersion.
 */
#region Using Statements

using System;
using System.IO;
using System.Collections.Generic;
using LinqTools;
using Cyrivan;
using Cyrivan.PeEntityExtNs;
using Cyrivan.PeEntityExtNs.RelationDataExt;
using Cyrivan.PeEntityExtNs.ModuleSetExt;
using Cyrivan.ModuleNs;
using Cyrivan.SkillModuleNs;
using Cyrivan.EffectNs;
using Cyrivan.AudioNs;
using Cyrivan.ItemSystem;
using Cyrivan.StorageNs;
using Cyrivan.NpcRepositoryNs;
using Cyrivan.PlayerTableData; 
using Cyrivan.Conversations;
using Cyrivan.MessageSystem;
using Cyrivan.TipsNs;
using Cyrivan.InteractionNpcNs;
using Cyrivan.Table;
using Cyrivan.ArchiveNs;
using Cyrivan.ActorNs;
using UnityEngine;

#endregion


namespace Cyrivan.FavorSystemNs
{
    public class FavorObject
    {
        #region Const Vars
        private const int NO_DEDUCT_BOTTOM_VALUE = 0;
        private const int START_DEDUCT_DAY_NO_COMMUNICATION = 5;
        private const int DEDUCT_VALUE = -1;

        private const int START_DEDUCT_DAY_NO_COMMUNICATION2 = 10;
        private const int DEDUCT_VALUE2 = -2;

        private const int START_DEDUCT_DAY_NO_COMMUNICATION3 = 20;
        private const int DEDUCT_VALUE3 = -3;
        #endregion

        #region Inner Vars
        private int mNpcType;
        private int mID;
        private bool mIsDebut;
        private int mFavorValue;
        private FavorRelationshipId relationship;

        /// <summary>
        /// OnDayFinished increases this counter by one and HasCommunicated resets it to zero.
        /// </summary>
        public int noCommunicationDays;

        /// <summary>
        /// Both constructors create this list empty. Behaviours must be added through
        /// FavorBehaviorList before Init, day-end handling or behaviour loading can reach them.
        /// </summary>
        private List<IFavorBehavior> mFavorBehaviorList;
        #endregion

        #region Ctor

        /// <summary>
        /// Used when reading from a stream. The ID and the other fields come from Deserialize.
        /// </summary>
        public FavorObject()
        {
            mIsDebut = true;

            mFavorBehaviorList = new List<IFavorBehavior>();

            relationship = FavorRelationshipId.Stranger;

            giftHistory = new List<int>();
        }

        public FavorObject(int id, int npcType)
        {
            mID = id;
            mNpcType = npcType;
            mIsDebut = true;

            mFavorBehaviorList = new List<IFavorBehavior>();

            relationship = FavorRelationshipId.Stranger;

            giftHistory = new List<int>();
        }
        #endregion

        #region Callback

        /// <summary>
        /// Raised last in GainFavorValue with (this, behaviour type, requested delta).
        /// </summary>
        public event Action<FavorObject, int, int> OnFavorValueChangeCB;
        #endregion

        #region Property

        public int ID
        {
            get { return mID; }
            set { mID = value; }
        }

        public int NpcType
        {
            get { return mNpcType; }
            set { mNpcType = value; }
        }

        public int FavorValue
        {
            get { return mFavorValue; }
            set { mFavorValue = value; }
        }

        public FavorRelationshipId Relationship
        {
            get { return relationship; }
            set { relationship = value; }
        }

        /// <summary>
        /// Looks up the type from FavorRelationshipData using the current relationship id.
        /// </summary>
        public FavorRelationshipType RelationshipType
        {
            get { return FavorRelationshipData.GetRefData((int)relationship).type; }
        }

        public bool IsDebut
        {
            get { return mIsDebut; }
            set { mIsDebut = value; }
        }

        public List<IFavorBehavior> FavorBehaviorList
        {
            get { return mFavorBehaviorList; }
            set { mFavorBehaviorList = value; }
        }
        #endregion

        #region Operator

        /// <summary>
        /// Passes the same arguments to each behaviour in list order.
        /// </summary>
        public void Init(params object[] args)
        {
            for (int i = 0; i < mFavorBehaviorList.Count; i++)
            {
                mFavorBehaviorList[i].Init(args);
            }
        }

        /// <summary>
        /// Both flags default to true. FavorManager passes its showChangeTips value as
        /// showValueChange and leaves updateRelation at true.
        /// </summary>
        public void GainFavorValue(int behaviourType, int gainFavorValue, bool showValueChange = true, bool updateRelation = true)
        {
            // A gain that would cross MIN_FAVOR or MAX_FAVOR stops at that bound. The tips,
            // relationship step and event below still receive the requested gainFavorValue, not
            // the change actually applied.
            mFavorValue = Mathf.Clamp(mFavorValue + gainFavorValue, FavorConstants.MIN_FAVOR, FavorConstants.MAX_FAVOR);

            if (showValueChange)
                Module<Cyrivan.FavorSystemNs.FavorManager>.Self.ShowFavorChangeTips(this, gainFavorValue);

            if (updateRelation)
            {
                // The relationship can only move in the direction of the gain. A gain of zero
                // leaves it unchanged.
                if (gainFavorValue > 0) // Upgrade FavorRelationship
                    FavorRelationshipUtil.TryUpgradeRelationShip(this, false, true);
                else if (gainFavorValue < 0) // Downgrade FavorRelationship
                    FavorRelationshipUtil.TryDowngradeRelationShip(this, false, true);
            }

            if (null != OnFavorValueChangeCB)
                OnFavorValueChangeCB(this, behaviourType, gainFavorValue);
        }
        #endregion

        #region Serialize and Deserialize

        /// <summary>
        /// Reads in the same order Serialize writes. Saved behaviour data goes into the matching
        /// behaviour in the list.
        /// </summary>
        public void Deserialize(BinaryReader r)
        {
            ID = r.ReadInt32();
            mIsDebut = r.ReadBoolean();
            mFavorValue = r.ReadInt32();
            relationship = (FavorRelationshipId)r.ReadInt32();
            noCommunicationDays = r.ReadInt32();

            int tmpCount = r.ReadInt32();
            for (int i = 0; i < tmpCount; i++)
            {
                int tmpBehaviorId = r.ReadInt32();
                IFavorBehavior tmpBehavior = mFavorBehaviorList.Find(it => it.ID == tmpBehaviorId);
                if (null != tmpBehavior)
                {
                    tmpBehavior.Deserialize(r);
                }
                else
                {
                    // A behaviour id not in the list is read into a new, unattached behaviour, so
                    // the stream stays aligned. Ids other than GiveGift are read with the Dialog
                    // reader.
                    if (tmpBehaviorId == (int)EFavorBehaviorId.Dialog)
                        tmpBehavior = new FavorBehavior_Dialog();
                    else if (tmpBehaviorId == (int)EFavorBehaviorId.GiveGift)
                        tmpBehavior = new FavorBehavior_GiveGift();
                    else
                        tmpBehavior = new FavorBehavior_Dialog();
                    tmpBehavior.Deserialize(r);
                }
            }

            // Gift history is read only for saves at or above Version_GiftHistory. The ids are
            // appended to the existing list.
            if (Module<FavorManager>.Self.recordVersion >= FavorConstants.Version_GiftHistory)
            {
                tmpCount = r.ReadInt32();
                for (int i = 0; i < tmpCount; i++)
                {
                    giftHistory.Add(r.ReadInt32());
                }
            }
        }

        /// <summary>
        /// Always writes gift history, so every new save includes it.
        /// </summary>
        public void Serialize(BinaryWriter w)
        {
            w.Write(ID);
            w.Write(mIsDebut);
            w.Write(mFavorValue);
            w.Write((int)relationship);
            w.Write(noCommunicationDays);
            w.Write(mFavorBehaviorList.Count);
            foreach (IFavorBehavior item in mFavorBehaviorList)
            {
                w.Write(item.ID);
                item.Serialize(w);
            }

            w.Write(giftHistory.Count);
            foreach (int item in giftHistory)
            {
                w.Write(item);
            }
        }
        #endregion

        #region OnDayFinished
        /// <summary>
        /// Each behaviour runs its day-end handling before the no-communication counter goes up.
        /// </summary>
        public void OnDayFinished()
        {
            foreach (IFavorBehavior iFavorBehavior in FavorBehaviorList)
            {
                iFavorBehavior.OnDayFinishedCBMethod(this);
            }

            noCommunicationDays++;
        }

        public void HasCommunicated()
        {
            noCommunicationDays = 0;
        }
        #endregion
		
		#region GiftHistory
		/// <summary>
		/// Item ids that FavorManager.AddGiftHistory records, stored without duplicates.
		/// </summary>
		public List<int> giftHistory;
        #endregion
    }
}

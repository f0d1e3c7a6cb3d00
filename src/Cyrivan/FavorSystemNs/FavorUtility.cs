/*
 * Gift and favor helpers: they work out which reply dialog and how much favor an NPC gives for an
 * item, and offer small lookups and direct level setting. GetFavorBehaviorInfo finds the NPC's
 * gift config by giftID and the item data. It asks GetGiveGiftDialog for the reply and
 * GetGiftGainInfo for the tier and value, then adds a feature bonus. GetGiftGainInfo takes the
 * first matching tier in the order Excellent, Like, Dislike, Hate, otherwise Neutral, then scales
 * the value for birthdays and festivals. SlientGainFavorValue adds favor through FavorManager with
 * its tip flags off. SetNpcRelation moves favor and level directly and refreshes influences.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Fenbemex;
using Cyrivan.DB;
using Cyrivan.AudioNs;
using Cyrivan.NpcRepositoryNs;
using Cyrivan.FeatureNs;
using Cyrivan.PlayerTaskSystem;
using Cyrivan.ItemSystem;
using Cyrivan.NewTeachModuleNs;
using Cyrivan.ModuleNs;
using Cyrivan.Festival;
using Cyrivan.SocialContactNs;

namespace Cyrivan.FavorSystemNs
{
	public static class FavorUtility
	{
		public const float STAR_FAVOR_VALUE = 100;

		/// <summary>
		/// Returns the first element that is a T, or default(T) when none is; null elements never
		/// match.
		/// </summary>
		public static T FilterArgument<T>( object[] args )
		{
			for ( int i = 0; i < args.Length; i++ )
			{
				object item = args[i];
				if ( item is T )
				{
					return (T)item;
				}
			}
			return default( T );
		}

		// 获取送礼对话
		public static string GetGiveGiftDialog( NpcData npcData, FavorManagerConfInfo favorConf, ItemBaseConfData itemBaseConf )
		{
			string dialogId = string.Empty;
			FeeLevelEnum feeLevel = FeeLevelEnum.None;
			// Only feeLevel from GetGiftGainInfo decides the dialog; the gain value is discarded
			// here.
			int gainValue = -1;
			//评价
			FavorUtility.GetGiftGainInfo( npcData, favorConf, itemBaseConf, out gainValue, out feeLevel );

			//对白
			Func<int[], FavorDialog, string> getDialogByTag = ( tags, favorDialog ) =>
			{
				string dialog = string.Empty;
				// A tag dialog whose Tag is among the item's tags wins; no match is detected by
				// comparing with FavorTagDialog.Empty.
				FavorTagDialog tagDialog = favorDialog.TagDialogs.FirstOrDefault( m => itemBaseConf.tags.Contains( m.Tag ) );
				if(!tagDialog.Equals(FavorTagDialog.Empty))
				{
					dialog = tagDialog.DialogID;	
				}
				else
				{
					// Otherwise, the tier's special dialog is used when any of the tier's gift tag
					// ids appears in the item's gift_TagID. If not, the result stays empty and the
					// next check in the chain runs.
					bool isSpecial = tags.Any( m => itemBaseConf.gift_TagID.Contains( m ) );
					if (isSpecial)
					{
						dialog = favorDialog.SpecialDialogID;
					}
				}
				return dialog;
			};

			Func<FavorDialog, string> getSpecialDialog = ( 
				favorDialog ) =>
			{
				return favorDialog.SpecialDialogID;
			};

			Func<SimpleFavorDialog, string> getSimpleDialog = ( favorDialog ) =>
			{
				// Picks the birthday or festival string for the gain tier; any other level, such
				// as None, yields an empty string, so later checks still run.
				switch (feeLevel)
				{
				case FeeLevelEnum.Hate:
					return favorDialog.HateStr;
				case FeeLevelEnum.Neutral:
					return favorDialog.NeutralStr;
				case FeeLevelEnum.Like:
					return favorDialog.LikeStr;
				case FeeLevelEnum.DisLike:
					return favorDialog.DislikeStr;
				case FeeLevelEnum.Excellent:
					return favorDialog.ExcellentStr;
				default:
					return string.Empty;
				}
			};

			GameDateTime dateTime = Module<TimeManager>.Self.DateTime;
			// Precedence is birthday, then festival, then the tag dialog for the gain tier, and
			// finally the neutral special dialog.
			bool isBirth = npcData.HasBirthday() && dateTime.Month == npcData.Birthday.Month && dateTime.Day == npcData.Birthday.Day;
			// A festival counts as active whenever festival is anything other than
			// FestivalEnum.Max.
			bool isFestival = Module<FestivalMgr>.Self.festival != FestivalEnum.Max;
			if (string.IsNullOrEmpty(dialogId) && isBirth)
			{
				dialogId = getSimpleDialog(favorConf.Dialogs_Birthday);
			}

			if (string.IsNullOrEmpty(dialogId) && isFestival)
			{
				dialogId = getSimpleDialog(favorConf.Dialogs_Festival);
			}

			if ( string.IsNullOrEmpty(dialogId) && feeLevel == FeeLevelEnum.Excellent)
			{
				dialogId = getDialogByTag(favorConf.TagID_Excellent, favorConf.Dialogs_Excellent);
			}

			if ( string.IsNullOrEmpty(dialogId) && feeLevel == FeeLevelEnum.Like)
			{
				dialogId = getDialogByTag(favorConf.TagID_Like, favorConf.Dialogs_Like);
			}

			if ( string.IsNullOrEmpty(dialogId) && feeLevel == FeeLevelEnum.DisLike)
			{
				dialogId = getDialogByTag(favorConf.TagID_Dislike, favorConf.Dialogs_Dislike);
			}

			if ( string.IsNullOrEmpty(dialogId) && feeLevel == FeeLevelEnum.Hate)
			{
				dialogId = getDialogByTag(favorConf.TagID_Hate, favorConf.Dialogs_Hate);
			}

			if (string.IsNullOrEmpty(dialogId))
			{
				// Neutral gifts, and tiers whose tag checks found nothing, end with the neutral
				// config's special dialog.
				dialogId = getSpecialDialog(favorConf.Dialogs_Neutral);
			}

			return dialogId;
		}

		// 获取送礼评价
		public static void GetGiftGainInfo(NpcData npcData, FavorManagerConfInfo favorConf, 
			ItemBaseConfData itemBaseConf, out int gainValue, out FeeLevelEnum feeLevel)
		{
			gainValue = 0;
			feeLevel = FeeLevelEnum.None;
			GameDateTime dateTime = Module<TimeManager>.Self.DateTime;
			bool isBirth = dateTime.Month == npcData.Birthday.Month && dateTime.Day == npcData.Birthday.Day;
			bool isFestival = Module<FestivalMgr>.Self.festival != FestivalEnum.Max;
			// A tier matches if any of its gift tag ids is in the item's gift_TagID, or if any of
			// its tag dialogs' Tag is in the item's tags.
			bool isExcellently = favorConf.TagID_Excellent.Any(m => itemBaseConf.gift_TagID.Contains(m) ) || favorConf.Dialogs_Excellent.TagDialogs.Any( m => itemBaseConf.tags.Contains( m.Tag ) );
			bool isLike = favorConf.TagID_Like.Any( m => itemBaseConf.gift_TagID.Contains( m ) ) || favorConf.Dialogs_Like.TagDialogs.Any( m => itemBaseConf.tags.Contains( m.Tag ) );
			bool isDislike = favorConf.TagID_Dislike.Any( m => itemBaseConf.gift_TagID.Contains( m ) ) || favorConf.Dialogs_Dislike.TagDialogs.Any( m => itemBaseConf.tags.Contains( m.Tag ) );
			bool isHate = favorConf.TagID_Hate.Any( m => itemBaseConf.gift_TagID.Contains( m ) ) || favorConf.Dialogs_Hate.TagDialogs.Any( m => itemBaseConf.tags.Contains( m.Tag ) );
			// An item matching several tiers takes the first in this chain, so Excellent beats
			// Like and Like beats Dislike.
			if ( isExcellently )
			{
				gainValue = GetGiftGainValue( favorConf.FavorValues_Excellent, itemBaseConf );
				feeLevel = FeeLevelEnum.Excellent;
			}
			else if ( isLike )
			{
				gainValue = GetGiftGainValue( favorConf.FavorValues_Like, itemBaseConf );
				feeLevel = FeeLevelEnum.Like;
			}
			else if ( isDislike )
			{
				gainValue = GetGiftGainValue( favorConf.FavorValues_Dislike, itemBaseConf );
				feeLevel = FeeLevelEnum.DisLike;
			}
			else if ( isHate )
			{
				gainValue = GetGiftGainValue( favorConf.FavorValues_Hate, itemBaseConf );
				feeLevel = FeeLevelEnum.Hate;
			}
			else
			{
				gainValue = GetGiftGainValue(favorConf.FavorValues_Neutral,itemBaseConf);
				feeLevel = FeeLevelEnum.Neutral;
			}
			//生日edge
			if ( isBirth )
			{
				// Birthday doubles and festival triples, and both together multiply by 6: a base
				// of 10 becomes 60. Negative gains scale the same way.
				gainValue = gainValue * 2;
			}
			//节日edge
			if ( isFestival )
			{
				gainValue = gainValue * 3;
			}
		}

		// 获取送礼信赖度变化
		public static int GetGiftGainValue(FavorValue favorValue,ItemBaseConfData itemBaseConf)
		{
			int gainValue = 0;

			// The first special value whose InventoryTagID is among the item's tags replaces
			// DefaultGainValue.
			FavorSpecialValue gainValue_Excellent = favorValue.SpecialValues.FirstOrDefault( ( FavorSpecialValue m ) => itemBaseConf.tags.Contains( m.InventoryTagID ) );
			if(gainValue_Excellent.Equals(FavorSpecialValue.Empty))
			{
				gainValue = favorValue.DefaultGainValue;
			}
			else
			{
				gainValue = gainValue_Excellent.GainValue;
			}
			return gainValue;
		}

		public static float GetStarCount(int favorValue)
		{
			// Float division by 100, so 250 favor gives 2.5 stars.
			return favorValue / STAR_FAVOR_VALUE;
		}

		// 获取年级称谓
		public static string GetGradeName( FavorObject favorObj )
		{
			NpcData npcData = Module<NpcRepository>.Self.GetNpcData( favorObj.ID );

			return FavorRelationshipUtil.GetGenderRelation( (Gender)npcData.gender, favorObj.Relationship );
		}

		//lowPriority:低优先级,ps:不会触发白天黑夜切换,贱民好感度,所以无声音与立绘tip,但是会触发任务
		public static void SlientGainFavorValue(int favorID, int behaviourType, int gainValue, bool lowPriority)
		{
			//保存跳过相关设定
			bool sfxTip = lowPriority ? Module<FavorManager>.Self.EnableSFXTips2 : Module<FavorManager>.Self.EnableSFXTips;
			bool uiTip = lowPriority ? Module<FavorManager>.Self.EnableUITips2 : Module<FavorManager>.Self.EnableUITips;

			// Saves the flag pair for the chosen priority, clears it around the GainFavorValue
			// call, then restores it; the other pair is left untouched.
			if (lowPriority)
			{
				Module<FavorManager>.Self.EnableSFXTips2 = false;
				Module<FavorManager>.Self.EnableUITips2 = false;
			}
			else
			{
				Module<FavorManager>.Self.EnableSFXTips = false;
				Module<FavorManager>.Self.EnableUITips = false;
			}

			Module<FavorManager>.Self.GainFavorValue(favorID, gainValue, false);

			//还原跳过设定
			if (lowPriority)
			{
				Module<FavorManager>.Self.EnableSFXTips2 = sfxTip;
				Module<FavorManager>.Self.EnableUITips2 = uiTip;
			}
			else
			{
				Module<FavorManager>.Self.EnableSFXTips = sfxTip;
				Module<FavorManager>.Self.EnableUITips = uiTip;
			}
		}

		//送礼行为
		public static GiveGiftResult GetFavorBehaviorInfo(int npcID, int itemID)
		{
			GiveGiftResult res = new GiveGiftResult();

			NpcData npcData = Module<NpcRepository>.Self.GetNpcData( npcID );

			// The NPC's gift config is matched on giftID, and Find returns null when no entry
			// matches.
			FavorManagerConfInfo favorConf = Module<FavorConfCreator>.Self.GiftConfList.Find( m => m.Gift_ID == npcData.giftID );

			ItemBaseConfData itemBaseConf = Module<ItemDataMgr>.Self.GetItemBaseData( itemID );
			res.ReplyText = GetGiveGiftDialog( npcData, favorConf, itemBaseConf );

			int gainValue = 0;
			FeeLevelEnum feeLevel = FeeLevelEnum.Hate;
			GetGiftGainInfo( npcData, favorConf, itemBaseConf, out gainValue, out feeLevel );

			// The feature result is rounded and added on top of the tier value: a base of 30 with
			// a result of 4.6 gives 35.
			gainValue += Mathf.RoundToInt( Module<FeatureModule>.Self.ModifyFloat( FeatureType.GiftFavor, (float)gainValue ) );
			res.FavorValue = gainValue;
			res.FeeLevel = feeLevel;
			return res;
		}
		// 获取送礼历史
		public static List<int> GetGiftHistory(int npcId)
		{
			FavorObject favor = Module<FavorManager>.Self.GetFavorObject(npcId);
			// Returns null when the NPC has no FavorObject, otherwise its giftHistory list.
			return favor != null ? favor.giftHistory : null;
		}
		//交谈过
		public static void HasCommunicatedWithNpc(int npcId)
		{
			FavorObject favorObj = Module<FavorManager>.Self.GetFavorObject( npcId );
			favorObj.HasCommunicated();
		}

		// 直接设置NpcId的关系
		public static void SetNpcRelation(int npcId, FavorRelationshipId relationId, int gainType = 0)
		{
			FavorObject favorObj = Module<FavorManager>.Self.GetFavorObject(npcId);
			if (favorObj == null)
			{
				Debug.LogError("no FavorObject! npcId=" + npcId);
				return;
			}

			// A positive res means the target level ranks above the current one; an equal level
			// ends the call with no change.
			int res = FavorRelationshipUtil.CompareFavorRelation(relationId, favorObj.Relationship);
			if (res == 0)
			{
				return;
			}

			FavorRelationshipData data = FavorRelationshipData.GetRefData((int)relationId);
			// When the current favor lies outside the target level's range, GetValue picks a value
			// using gainType, and the difference is applied through the object's GainFavorValue.
			if ( !data.InRange( favorObj.FavorValue ) )
			{
				int favorValue = data.GetValue(favorObj.FavorValue, gainType);
				favorObj.GainFavorValue(-1, favorValue - favorObj.FavorValue, false, false);
			}

			// favorObj.Relationship still holds the old level here, so the tips receive it as the
			// origin.
			if (res > 0)
			{
				FavorRelationshipUtil.ShowUpgradeRelationTips(npcId, favorObj.Relationship, relationId);
				FavorRelationshipUtil.PlayRelationshipChangeSound(true);
			}
			else
			{
				FavorRelationshipUtil.ShowDowngradeRelationTips(npcId, favorObj.Relationship, relationId);
				FavorRelationshipUtil.PlayRelationshipChangeSound(false);
			}
			// The level is assigned directly rather than through CheckRelationshipChange, and
			// influences are refreshed afterwards.
			favorObj.Relationship = relationId;
			Module<FavorInfluenceManager>.Self.UpdateInfluence(npcId, relationId);
		}
	}
}

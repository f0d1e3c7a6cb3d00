/*
 * Static helpers for NPC relationship levels: moving a FavorObject's level to match its favor
 * value, announcing changes with tips and sounds, and testing or attempting confession, proposal,
 * marriage, dating and breakup. TryUpgradeRelationShip and TryDowngradeRelationShip both run
 * CheckRelationshipChange, may send a tip built from FavorRelationshipData templates and gendered
 * level names, store the new level, and then ask FavorInfluenceManager to refresh influences. The
 * npcId overloads look up the FavorObject through FavorManager and return false or do nothing when
 * it is absent. CompareFavorRelation orders levels by type first and backs threshold checks such
 * as IsLessThan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Cyrivan.NpcRepositoryNs;
using Cyrivan.FeatureNs;
using Cyrivan.AudioNs;
using Cyrivan.ItemSystem;
using Cyrivan.ModuleNs;
using Cyrivan.AccountNs;
using Cyrivan.ActorNs;
using Cyrivan.Festival;
using Cyrivan.UISystemNs;
using Cyrivan.TipsNs;
using Cyrivan.DB;

namespace Cyrivan.FavorSystemNs
{
	public class FavorRelationshipUtil
	{
		// 升级
		public static bool TryUpgradeRelationShip( FavorObject favorObj, bool changeFlag = false, bool showTips = true )
		{
			// Works on a local copy, so favorObj keeps the old level while the tip is built; the
			// new level is stored only after that.
			FavorRelationshipId relationship = favorObj.Relationship;
			if (CheckRelationshipChange(favorObj.FavorValue, ref relationship))
			{
				// A caller passing changeFlag true forces the tip and influence refresh even when
				// the level did not move.
				changeFlag = true;
			}

			if ( changeFlag && showTips )
			{
				//新的关系对应的模板ID
				Debug.Log( "关系升级了!成为了" + TextMgr.GetStr( FavorRelationshipData.GetRefData( (int)favorObj.Relationship).nameId ) );

				NpcData npcData = Module<NpcRepository>.Self.GetNpcData( favorObj.ID );
				ActorInfo actorInfo = Module<ActorMgr>.Self.GetActorInfo( npcData.actorId );
				if (actorInfo == null)
				{//这里会有一部分不是NPC的佣兵
					Debug.LogError( "缺少ActorInfo！" + favorObj.ID );
				}
				else
				{
					// A result of -1 means the new level has no upgrade template, so no tip is
					// sent.
					int str_dia = FavorRelationshipData.GetUpgradeTemplate( relationship );
					if (str_dia != -1)
					{
						Singleton<TipsMgr>.Instance.Send(new object[] { string.Format( TextMgr.GetStr( str_dia ), TextMgr.GetStr( npcData.nameID ), GetGenderRelation( npcData.gender, relationship ) ), TipsType.Favor, actorInfo.icon, (int)IconRank.None, false });
					}
				}
			}
			favorObj.Relationship = relationship;
			if (changeFlag)
			{
				// Influences are refreshed only when something changed, keyed by the NPC id and
				// the level just stored.
				Module<FavorInfluenceManager>.Self.UpdateInfluence( favorObj.ID, favorObj.Relationship );
			}
			return changeFlag;
		}

		// 根据Npc性别获取关系名称，如 男朋友/女朋友
		public static string GetGenderRelation(Gender gender, FavorRelationshipId relationshipId)
		{
			return GetGenderRelation((int)gender, (int)relationshipId);
		}
		public static string GetGenderRelation(int gender, FavorRelationshipId relationshipId)
		{
			return GetGenderRelation(gender, (int)relationshipId);
		}
		public static string GetGenderRelation(Gender gender, int relationshipId)
		{
			return GetGenderRelation((int)gender, relationshipId);
		}
		/// <summary>
		/// The level name may hold gendered variants separated by '/', and gender indexes the split
		/// parts, so the variant order must follow the Gender values; for a name with two variants,
		/// gender 1 picks the second. A name without '/' is returned unchanged.
		/// </summary>
		public static string GetGenderRelation(int gender, int relationshipId)
		{
			string relation = TextMgr.GetStr(FavorRelationshipData.GetRefData(relationshipId).nameId);
			if (relation.Contains('/'))
				relation = relation.Split('/')[gender];
			return relation;
		}


		// 降级
		public static bool TryDowngradeRelationShip( FavorObject favorObj, bool changeFlag = false, bool showTips = true )
		{
			// Same flow as TryUpgradeRelationShip, but the tip uses the downgrade template.
			FavorRelationshipId relationship = favorObj.Relationship;
			if ( CheckRelationshipChange( favorObj.FavorValue, ref relationship ) )
			{
				changeFlag = true;
			}

			if ( changeFlag && showTips )
			{
				//降级成功
				Debug.Log( "失去了" + TextMgr.GetStr( FavorRelationshipData.GetRefData( (int)favorObj.Relationship ).nameId ) );
				NpcData npcData = Module<NpcRepository>.Self.GetNpcData( favorObj.ID );
				//提示扣除了信赖度
				ActorInfo actorInfo = Module<ActorMgr>.Self.GetActorInfo( npcData.actorId );
				if ( actorInfo == null )
				{
					Debug.LogError( "缺少ActorInfo！" + favorObj.ID );
				}
				else
				{
					int str_dia = FavorRelationshipData.GetDowngradeTemplate( relationship );
					if ( str_dia != -1 )
					{
						// favorObj.Relationship is still the old level here and supplies the
						// 'from' name; relationship supplies the 'to' name.
						Singleton<TipsMgr>.Instance.Send(new object[] { string.Format( TextMgr.GetStr( str_dia ), TextMgr.GetStr( npcData.nameID ), GetGenderRelation( npcData.gender, favorObj.Relationship ), GetGenderRelation( npcData.gender, relationship ) ), TipsType.Favor, actorInfo.icon, (int)IconRank.None, false });
					}
				}
			}
			favorObj.Relationship = relationship;
			if (changeFlag)
			{
				Module<FavorInfluenceManager>.Self.UpdateInfluence( favorObj.ID, favorObj.Relationship );
			}
			return changeFlag;
		}

		/// <summary>
		/// Sends the downgrade tip for an explicit origin and target without touching any
		/// FavorObject; SetNpcRelation uses it before it assigns the level itself.
		/// </summary>
		public static void ShowDowngradeRelationTips(int npcId, FavorRelationshipId origin, FavorRelationshipId target)
		{
			NpcData npcData = Module<NpcRepository>.Self.GetNpcData(npcId);
			//提示扣除了信赖度
			ActorInfo actorInfo = Module<ActorMgr>.Self.GetActorInfo(npcData.actorId);
			if (actorInfo == null)
			{
				Debug.LogError("缺少ActorInfo！" + npcId);
			}
			else
			{
				int str_dia = FavorRelationshipData.GetDowngradeTemplate(target);
				if (str_dia != -1)
				{
					Singleton<TipsMgr>.Instance.Send(new object[] { string.Format(TextMgr.GetStr(str_dia), TextMgr.GetStr(npcData.nameID), GetGenderRelation(npcData.gender, origin), GetGenderRelation(npcData.gender, target)), TipsType.Favor, actorInfo.icon, (int)IconRank.None, false });
				}
			}
		}

		public static void ShowUpgradeRelationTips(int npcId, FavorRelationshipId origin, FavorRelationshipId target)
		{
			NpcData npcData = Module<NpcRepository>.Self.GetNpcData(npcId);
			ActorInfo actorInfo = Module<ActorMgr>.Self.GetActorInfo(npcData.actorId);
			if (actorInfo == null)
			{
				Debug.LogError("缺少ActorInfo！" + npcId);
			}
			else
			{
				// Only the target's gendered name is passed to the upgrade template; origin is not
				// used.
				int str_dia = FavorRelationshipData.GetUpgradeTemplate(target);
				if (str_dia != -1)
				{
					Singleton<TipsMgr>.Instance.Send(new object[] { string.Format(TextMgr.GetStr(str_dia), TextMgr.GetStr(npcData.nameID), GetGenderRelation(npcData.gender, target)), TipsType.Favor, actorInfo.icon, (int)IconRank.None, false });
				}
			}
		}

		//检查一下要不要改变关系
		public static bool CheckRelationshipChange(int favorValue, ref FavorRelationshipId relationship)
		{
			// Each NeedChange call may move relationship through its ref argument. Looping until
			// it returns false lets one large favor change cross several levels, with each pass
			// reading the data of the level just reached.
			bool flag = false;
			while ( FavorRelationshipData.GetRefData( (int)relationship ).NeedChange( favorValue, ref relationship ) )
			{
				flag = true;
			}
			return flag;
		}

		//能否表白
		public static bool CanExpress( FavorObject favorObj )
		{
			FavorRelationshipData refData = FavorRelationshipData.GetRefData( (int)favorObj.Relationship );
			if ( refData.canExpress )
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		//表白
		public static bool DoExpress( FavorObject favorObj )
		{
			FavorRelationshipData refData = FavorRelationshipData.GetRefData( (int)favorObj.Relationship );
			if ( refData.canExpress )
			{
				// Linear interpolation from expressChance[0] at MinValue to expressChance[1] at
				// MaxValue. For example, a range 0.2–0.8, MinValue 1000, MaxValue 2000 and favor
				// 1500 give 0.6*500/1000+0.2 = 0.5.
				float chance = (refData.expressChance[1] - refData.expressChance[0]) * (favorObj.FavorValue - refData.MinValue) / (refData.MaxValue - refData.MinValue) + refData.expressChance[0];
				// The feature module's result is added on top, so it acts as a bonus computed from
				// the base chance.
				chance += Module<FeatureModule>.Self.ModifyFloat( FeatureType.ExpressSucceedRatio, chance );
				// NextDouble lies in [0,1), so a chance of 1 or more always succeeds and 0 or less
				// never does.
				if ( new System.Random().NextDouble() < chance )
				{
					FavorRelationLover.BecomeLover( favorObj );
					return true;
				}
			}
			return false;
		}

		//能否求婚
		public static bool CanPropose( FavorObject favorObj )
		{
			FavorRelationshipData refData = FavorRelationshipData.GetRefData( (int)favorObj.Relationship );
			if ( refData.canPropose )
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		//求婚
		public static bool DoPropose( FavorObject favorObj )
		{
			FavorRelationshipData refData = FavorRelationshipData.GetRefData( (int)favorObj.Relationship );
			if ( refData.canPropose )
			{
				// Same interpolation as DoExpress with proposeChance, but there is no feature
				// bonus, and success only returns true; unlike DoExpress, nothing changes here.
				float chance = (refData.proposeChance[1] - refData.proposeChance[0]) * (favorObj.FavorValue - refData.MinValue) / (refData.MaxValue - refData.MinValue) + refData.proposeChance[0];
				if ( new System.Random().NextDouble() < chance )
				{
					return true;
				}
			}
			return false;
		}

		public static void DoMarriage(int npcId)
		{
			FavorObject favorObj = Module<FavorManager>.Self.GetFavorObject( npcId );
			if ( favorObj == null )
			{
				return;
			}
			FavorRelationMarriage.DoMarriage( favorObj );
		}

		// 能否和某个NPC打扑克
		public static bool CanPlayOrDate(FavorObject favorObj)
		{
			// ModifyFloat on a base of 1 serves as a switch: a result above 0.5 lowers the
			// requirement from DearFriend to Friend. These checks compare raw enum values, not
			// CompareFavorRelation.
			var check = Module<FeatureModule>.Self.ModifyFloat(FeatureType.PlayWithNpcByCompanion, 1f);

			if (check > 0.5f)
			{
				return favorObj.Relationship >= FavorRelationshipId.Friend;
			}
			else
			{
				return favorObj.Relationship >= FavorRelationshipId.DearFriend;
			}
		}

		public static bool CanPlayOrDate(int npcId)
		{
			FavorObject favorObj = Module<FavorManager>.Self.GetFavorObject(npcId);
			if (favorObj == null)
			{
				return false;
			}
			return CanPlayOrDate(favorObj);
		}

		/// <summary>
		/// Dating is allowed for every relationship type except Friend.
		/// </summary>
		public static bool CanDate(FavorRelationshipType type)
		{
			return type != FavorRelationshipType.Friend;
		}

		public static bool CanDate(FavorObject favorObj)
		{
			return favorObj.RelationshipType != FavorRelationshipType.Friend;
		}

		public static bool CanDate( int npcId )
		{
			FavorObject favorObj = Module<FavorManager>.Self.GetFavorObject( npcId );
			if ( favorObj == null )
			{
				return false;
			}
			return favorObj.RelationshipType != FavorRelationshipType.Friend;
		}

		public static bool CanExpress( int npcId )
		{
			FavorObject favorObj = Module<FavorManager>.Self.GetFavorObject( npcId );
			if ( favorObj == null )
			{
				return false;
			}
			return CanExpress( favorObj );
		}

		public static bool DoExpress( int npcId )
		{
			FavorObject favorObj = Module<FavorManager>.Self.GetFavorObject( npcId );
			if ( favorObj == null )
			{
				return false;
			}
			return DoExpress( favorObj );
		}

		public static bool CanPropose( int npcId )
		{
			FavorObject favorObj = Module<FavorManager>.Self.GetFavorObject( npcId );
			if ( favorObj == null )
			{
				return false;
			}
			return CanPropose( favorObj );
		}

		public static bool DoPropose( int npcId )
		{
			FavorObject favorObj = Module<FavorManager>.Self.GetFavorObject( npcId );
			if ( favorObj == null )
			{
				return false;
			}
			return DoPropose( favorObj );
		}

		public static bool CanReduceFavorNoTalk(FavorObject favorObj)
		{
			return favorObj.Relationship < FavorRelationshipId.DearFriend;
		}

		/// <summary>
		/// Returns -1 when the NPC has no FavorObject, otherwise the level as an int.
		/// </summary>
		public static int GetRelationShip(int npcId)
		{
			var favor = Module<FavorManager>.Self.GetFavorObject(npcId);
			if (favor == null)
				return -1;
			return (int)Module<FavorManager>.Self.GetFavorObject(npcId).Relationship;
		}

		public static int CompareFavorRelation(FavorObject fo1, FavorObject fo2)
		{
			return CompareFavorRelation(fo1.Relationship, fo2.Relationship);
		}
		public static int CompareFavorRelation(int a, int b)
		{
			return CompareFavorRelation((FavorRelationshipId)a, (FavorRelationshipId)b);
		}
		// -1:r1较差 0:相同 1:r1较优
		public static int CompareFavorRelation(FavorRelationshipId r1, FavorRelationshipId r2)
		{
			// Levels are ordered first by the type in their reference data. Within one type, the
			// larger enum value ranks higher; for example, ids 5 and 3 of the same type give 1.
			if (r1 == r2)
			{
				return 0;
			}

			if (FavorRelationshipData.GetRefData((int)r1).type > FavorRelationshipData.GetRefData((int)r2).type)
			{
				return 1;
			}
			else if (FavorRelationshipData.GetRefData((int)r1).type < FavorRelationshipData.GetRefData((int)r2).type)
			{
				return -1;
			}
			else
			{
				// Within a type, BadCouple ranks below every other level regardless of its enum
				// value.
				if (r1 == FavorRelationshipId.BadCouple)
				{
					return -1;
				}

				if (r2 == FavorRelationshipId.BadCouple)
				{
					return 1;
				}

				return (int)r1 > (int)r2 ? 1 : -1;
			}
		}

		public static bool IsLessThan( int npcId, FavorRelationshipId relation )
		{
			// A missing FavorObject counts as not less, so CheckRelationshipEnter lets an unknown
			// NPC pass.
			FavorObject favor = Module<FavorManager>.Self.GetFavorObject( npcId );
			if ( favor == null )
				return false;

			if ( CompareFavorRelation(favor.Relationship, relation) < 0 )
				return true;
			return false;
		}

		// 检查与NPC的关系
		// showTips: 当且仅当所有NPC关系均不满足要求时才显示
		public static bool CheckRelationshipEnter(List<int> npcIdList, FavorRelationshipId relation, bool showTips = true)
		{
			// Returns true as soon as any one NPC reaches the required level.
			foreach ( var id in npcIdList )
			{
				if ( !IsLessThan( id, relation ) )
					return true;
			}

			if ( showTips )
			{
				// npcIdList must not be empty when showTips is true, since element 0 is read. The
				// tip joins every name with '/', and uses the gender of the last NPC looked up for
				// the level name.
				var data = Module<NpcRepository>.Self.GetNpcData( npcIdList[0] );
				string nameList = TextMgr.GetStr( data.nameID );
				for (int i=1; i < npcIdList.Count; i++)
				{
					data = Module<NpcRepository>.Self.GetNpcData(npcIdList[i]);
					nameList += "/" + TextMgr.GetStr(data.nameID);
				}
				UIUtils.ShowTipsMode2( System.String.Format( TextMgr.GetStr( FavorConstants.DoorLockTips ), nameList, GetGenderRelation( data.gender, relation ) ), Color.white, 4F );
			}

			return false;
		}

		public static void DoBreakup(int npcId)
		{
			FavorObject favorObj = Module<FavorManager>.Self.GetFavorObject( npcId );
			if ( favorObj == null )
			{
				Debug.LogError( "FavorObject null! " + npcId );
				return;
			}
			FavorRelationLover.Breakup( favorObj );
		}

		// 播放关系变更音效
		public static void PlayRelationshipChangeSound(bool isUp)
		{
			// The second argument is passed as true for both sounds.
			if (isUp)
				Module<AudioModule>.Self.PlayEffect2D((int)AudioIndex.UIRelationshipUp, true);
			else
				Module<AudioModule>.Self.PlayEffect2D((int)AudioIndex.UIRelationshipDown, true);
		}
	}
}

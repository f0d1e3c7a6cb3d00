/*
 * Builds the state for one PK fight against a given actor: the player's side, a rival side read
 * from the config tables, and an audience list that starts empty. BuildContext looks up the
 * rival's PK count and NPC record and matches the total count against the base config's Times
 * ranges to choose a MultiID group. The day count then picks one entry in that group, and the
 * entry's comma-separated IDs become the rival characters. The HP and main-character properties
 * read the lists that BuildContext fills.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LinqTools;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;
using Cyrivan.NpcRepositoryNs;
using Cyrivan.FeatureNs;
using Fenbemex;
using Fenbemex.ExMethod.Collection;

namespace Cyrivan.PKSystemNs
{
	/// <summary>
	/// PK战斗上下文
	/// </summary>
	public class PKContext
	{
		public int BaseID;
		public PK_BaseConfInfo PK_BaseConfInfo;

		/// <summary>
		/// 己方玩家角色
		/// </summary>
		public List<PKCharacter> SelfCharacterList;
		/// <summary>
		/// 对方玩家角色
		/// </summary>
		public List<PKCharacter> RivalCharacterList;
		/// <summary>
		/// 场外玩家角色
		/// </summary>
		public List<PKCharacter> AudienceCharacterList;


		/// <summary>
		/// 主要对手
		/// </summary>
		public PKCharacter MainRival;

		/// <summary>
		/// 战斗区域配置
		/// </summary>
		public CombatAreaConf CombatAreaConf;

		/// <summary>
		/// 战斗摄像机变换矩阵
		/// </summary>
		public Matrix4x4 CameraMatrix;

		/// <summary>
		/// PK限时
		/// </summary>
		public GameTimeSpan PKLimitTime;

		/// <summary>
		/// 对方阵营当前总体血量百分比
		/// </summary>
		public float CurrentRivalFactionHPPercentage
		{
			get 
			{
				// Sums rather than averages, so two rivals each at 0.5 give 1.0.
				return RivalCharacterList.Sum(m => m.HpPercentage);
			}
		}
		/// <summary>
		/// 己方阵营当前总体血量百分比
		/// </summary>
		public float CurrentSelfFactionHPPercentage
		{
			get 
			{
				return SelfCharacterList.Sum(m => m.HpPercentage);
			}
		}
		/// <summary>
		/// 己方阵营最靠前玩家角色
		/// </summary>
		public PKCharacter SelfMainCharacter
		{
			get 
			{
				// Index 0 is the player character that BuildContext adds first.
				return SelfCharacterList[0];
			}
		}

		/// <summary>
		/// 构建PK上下文
		/// </summary>
		/// <param name="rival">Rival.</param>
		public static PKContext BuildContext(Actor rival, int pkLimitTime = 60)
		{
			PKCount pkCount = Module<PKSystem>.Self.GetPKCount(rival.id);
			NpcData rivalNpc = Module<NpcRepository>.Self.GetNpcData(rival.id);

			PKContext ret = new PKContext();
			ret.PKLimitTime = new GameTimeSpan(0, 0, pkLimitTime);
			ret.SelfCharacterList = new List<PKCharacter>();
			ret.RivalCharacterList = new List<PKCharacter>();
			ret.AudienceCharacterList = new List<PKCharacter>();

			PK_BaseConfInfo baseConfInfo = Module<PK_BaseConfCreator>.Self.PKBaseConfList.Find(m => m.PK_BaseID == rivalNpc.pk_BaseID);

			ret.PK_BaseConfInfo = baseConfInfo;
			// Each '|' token of Times becomes an inclusive range: "Default" spans every int, "4"
			// gives 4..4, "2-5" gives 2..5 and "6-Infinity" gives 6..int.MaxValue. A token's
			// position is also the index of its group in MultiID.
			PKTimes[] times = baseConfInfo.Times.Split('|').Select(m =>
			{
				if(m == "Default")
					return PKTimes.Default;
				string[] splitArr = m.Split('-');
				if(splitArr.Length == 1)
				{
					int day = int.Parse(splitArr[0]);
					return new PKTimes{ Min = day, Max = day};
				}
				else
				{
					if(splitArr[1] == "Infinity")
						return new PKTimes{ Min = int.Parse(splitArr[0]), Max = int.MaxValue };
					else
						return new PKTimes{ Min = int.Parse(splitArr[0]), Max = int.Parse(splitArr[1]) };
				}
			}).ToArray();
			// Only leading Default tokens are skipped, then the first range holding TotalCount
			// wins; e.g. Times "1|2-5|Default" with TotalCount 3 picks 2-5. With no match,
			// FirstOrDefault yields default(PKTimes), which equals PKTimes.Zero.
			PKTimes targetPKTimes = times.SkipWhile(m => m.Equals(PKTimes.Default)).FirstOrDefault(m => m.Min <= pkCount.TotalCount && !(m.Max < pkCount.TotalCount));

			int multiIDIndex = 0;
			// A Zero result falls back to the Default token's position; in the example above,
			// TotalCount 9 gives index 2.
			if(targetPKTimes.Equals(PKTimes.Zero))
				multiIDIndex = times.IndexOf(m => m.Equals(PKTimes.Default));
			else
				multiIDIndex = times.IndexOf(m => m.Equals(targetPKTimes));

			// Reached when no range matched and Times has no Default token.
			if(multiIDIndex == -1)
				throw new System.ArgumentException("PK_Base表格式出错! MultiID与Times无法对应!");
			//己方
			PKCharacter selfCharacter = new PKCharacter();
			// The player is passed as not a rival and with multi ID -1; the last argument is the
			// PkAttr feature applied to a base of 1.
			selfCharacter.Init(Module<Player>.Self.actor, false, -1, false, Module<FeatureModule>.Self.ModifyFloat(FeatureType.PkAttr, 1f));
			ret.SelfCharacterList.Add(selfCharacter);

			//敌方
			var rivalCharacterList = ret.RivalCharacterList;
			string[] multiIDs = baseConfInfo.MultiID.Split('|')[multiIDIndex].Split(';');
			// CurrentDayCount is treated as 1-based and clamped into the group, so day 0 maps to
			// the first entry and later days repeat the last; e.g. 3 entries on day 5 give index
			// 2.
			int callIndex = Mathf.Clamp(pkCount.CurrentDayCount - 1, 0, multiIDs.Length - 1);
			string[] npcIDSplit = multiIDs[callIndex].Split(',');
			for(int i=0; i<npcIDSplit.Length; ++i)
			{
				int multiID = int.Parse(npcIDSplit[i]);
				PK_MultiConfInfo multiConfInfo = Module<PK_MultiConfCreator>.Self.PKMultiList.Find(m => m.multiID == multiID);

				Actor npcActor = null;
				// With is_NPC equal to 1, the existing actor with linkID is reused. Any other
				// value creates a new actor from a prototype with that link ID and puts it in
				// faction 2, and passes true as Init's fourth argument.
				if(multiConfInfo.is_NPC == 1)
				{
					npcActor = Module<ActorMgr>.Self.Get(multiConfInfo.linkID);
				}
				else
				{
					int prototypeId = Module<Ccc.Story>.Self.FetchActorId();
					npcActor = Module<ActorMgr>.Self.CreateActor(prototypeId, multiConfInfo.linkID, null);
					if(npcActor == null)
						Debug.LogError("Actor 创建失败: " + prototypeId);
					npcActor.factionId = 2;
				}

				PKCharacter rivalCharacter = new PKCharacter();
				rivalCharacter.Init(npcActor, true, multiID, multiConfInfo.is_NPC != 1);
				rivalCharacterList.Add(rivalCharacter);
				
			}

			// Stays null when the passed rival is none of the listed actors.
			ret.MainRival = ret.RivalCharacterList.Find(m => m.Actor == rival);

			return ret;
		}
	}
}

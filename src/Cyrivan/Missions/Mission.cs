/*
 * Both constructors finish in RefreshRandomContent, which sets the deliver deadline and picks the
 * offered content variants and the rewards. InitSubmitTimeLimit has to run after that, because the
 * SameAsDeleverLimit mode copies deliverDeadline. Deadlines are absolute ticks on TimeManager's
 * game clock, and the Check methods compare them with Now. Serialize and Deserialize share one
 * fixed field order. Loading rebuilds choosableContent from the saved indices and recreates each
 * goal through MissionManager.CreateTarget.
 */
using System.Collections.Generic;
using System.IO;
using Fenbemex;
using RensaTia;
using Cyrivan.ModuleNs;

namespace Cyrivan.Missions
{
	/// <summary>
	/// A delivered mission: the content variants offered and the one chosen, its goals in the
	/// order added (the last is the current one), its rewards, time limits and how often it was
	/// done or failed. A deadline is in game ticks, -1 for none.
	/// </summary>
	public class Mission
	{
		public int InstanceID;
		public int MissionId;
		public int MissionShowName;
		public int MissionDescribe;
		public int MissionReceiveNPC = -1;
		public bool IsMain;
		public bool IsOrderMission;
		public string PreTalk = string.Empty;
		public MissionGroupType groupType = MissionGroupType.Normal;
		public int groupId;
		public MissionState State;

		public int accomplishedTimes;
		public int failedTimes;

		public List<int> contents = new List<int>();
		/// <summary>
		/// Holds indices into contents. It is saved so that choosableContent can be rebuilt on
		/// load.
		/// </summary>
		public List<int> m_randomChoosableIndex = new List<int>();
		public List<MissionContentBrief> choosableContent = new List<MissionContentBrief>();
		/// <summary>
		/// An index into contents that defaults to the first picked variant. rewardPickIndex starts
		/// with the same value.
		/// </summary>
		public int randomPickIndex;
		public int rewardPickIndex;
		public MissionRewards m_missionRewards;

		public SceneItemIdentity receiveSceneItem;
		public List<MissionTargetBase> MissionTargetList = new List<MissionTargetBase>();
		public List<int> fullDetails = new List<int>();

		public long deliverDeadline = -1;
		public int submitLimitTimeMode;
		public string submitTimeLimit = string.Empty;
		public long submitDeadline = -1;

		public Mission()
		{
		}

		/// <summary>
		/// The contents list is copied, so later changes here leave mbi's list untouched.
		/// </summary>
		public Mission(MissionBaseInfo mbi, int receiveLimitTimeMode, string receiveLimitTime, int submitLimitTimeMode, string submitTimeLimit, int maxCount)
		{
			InstanceID = mbi.InstanceID;
			MissionId = mbi.MissionNO;
			MissionShowName = mbi.MissionNameId;
			MissionDescribe = mbi.MissionDescribeId;
			MissionReceiveNPC = mbi.ReceiveNpc;
			IsMain = mbi.IsMain;
			IsOrderMission = mbi.IsOrder;
			PreTalk = mbi.PreTalk;
			groupType = mbi.GroupType;
			groupId = mbi.GroupId;
			contents = new List<int>(mbi.contents);
			RefreshRandomContent(receiveLimitTimeMode, receiveLimitTime, submitLimitTimeMode, submitTimeLimit, maxCount);
		}

		/// <summary>
		/// A commission order: offered until its deadline (days), paying what the order says.
		/// </summary>
		public Mission(OrderMission order, string deadline)
		{
			InstanceID = order.missionIdNo;
			MissionId = order.missionIdNo;
			MissionShowName = OrderMissionManager.MissionName;
			MissionDescribe = order.descripId;
			MissionReceiveNPC = -1;
			IsOrderMission = true;
			groupType = MissionGroupType.CommercialOrder;
			groupId = order.level;
			contents.Add(order.descripId);
			// An order's deadline is a number of days, ending at bedtime. Its submit limit follows
			// the deliver limit, and a maxCount of 1 keeps just its single variant.
			RefreshRandomContent((int)MissionTimeLimitMode.AfterDayBeforeSleep, deadline, (int)MissionTimeLimitMode.SameAsDeleverLimit, string.Empty, 1);
			// These lines must come after the refresh. The refresh fills the still-null rewards
			// from MissionRewards.Get, and these lines then overwrite money, experience and
			// reputation with the order's pay.
			m_missionRewards.Money = order.rewardGold;
			m_missionRewards.Exp = order.rewardExp;
			m_missionRewards.Reputation = order.rewardReputation;
			// A favor reward is added only for a positive NPC id.
			if (order.LikabilityNpc > 0)
			{
				m_missionRewards.FavorList.Add(new IdCount(order.LikabilityNpc, order.rewardLikability));
			}
		}

		public MissionTargetBase curTarget
		{
			get { return MissionTargetList.Count > 0 ? MissionTargetList[MissionTargetList.Count - 1] : null; }
		}

		public void SetCurTargetState(MissionTargetState mts)
		{
			if (curTarget != null)
			{
				curTarget.state = mts;
			}
		}

		/// <summary>
		/// Redelivery of the same mission: new content variants and deliver limit, kept times.
		/// </summary>
		public void RefreshRandomContent(int receiveLimitTimeMode, string receiveLimitTime, int submitLimitTimeMode, string submitTimeLimit, int maxCount)
		{
			// -1 is passed as the deliver limit, so SameAsDeleverLimit used for delivery means no
			// limit.
			deliverDeadline = GetDeadline((MissionTimeLimitMode)receiveLimitTimeMode, receiveLimitTime, -1);
			this.submitLimitTimeMode = submitLimitTimeMode;
			this.submitTimeLimit = submitTimeLimit ?? string.Empty;
			RefreshRandomContent(maxCount);
		}

		/// <summary>
		/// Picks up to maxCount of the content variants at random, in their order.
		/// </summary>
		public void RefreshRandomContent(int maxCount)
		{
			List<int> indices = new List<int>();
			for (int i = 0; i < contents.Count; i++)
			{
				indices.Add(i);
			}
			// For example, five variants with maxCount 2 lose random entries until two remain,
			// still in ascending order. A maxCount of zero or less still keeps one variant, and
			// empty contents leave no variants and a randomPickIndex of 0.
			while (indices.Count > maxCount && indices.Count > 1)
			{
				indices.RemoveAt(UnityEngine.Random.Range(0, indices.Count));
			}
			m_randomChoosableIndex = indices;
			choosableContent = new List<MissionContentBrief>();
			for (int i = 0; i < indices.Count; i++)
			{
				choosableContent.Add(new MissionContentBrief(InstanceID, indices[i], MissionShowName, contents[indices[i]]));
			}
			randomPickIndex = indices.Count > 0 ? indices[0] : 0;
			rewardPickIndex = randomPickIndex;
			// Goals and details start empty on every refresh.
			MissionTargetList = new List<MissionTargetBase>();
			fullDetails = new List<int>();
			// An order keeps its rewards once they are set, so a redelivery keeps the order's pay.
			// Other missions reload their rewards on every refresh.
			if (!IsOrderMission || m_missionRewards == null)
			{
				m_missionRewards = MissionRewards.Get(InstanceID);
			}
		}

		/// <summary>
		/// The submit limit counts from when the mission starts running.
		/// </summary>
		public void InitSubmitTimeLimit()
		{
			// This must follow the setting of deliverDeadline, which SameAsDeleverLimit copies.
			// The limit counts from the time of this call.
			submitDeadline = GetDeadline((MissionTimeLimitMode)submitLimitTimeMode, submitTimeLimit, deliverDeadline);
		}

		static long Now
		{
			get { return Module<TimeManager>.Self.DateTime.Ticks; }
		}

		/// <summary>
		/// YearMonthDay "M/D/Y", LeftDayHourMinute "d:h:m" from now, BeforeThisWeekMonthDay the end
		/// of the week, BeforeWakeUpYearMonthDay "M/D/Y" at wake-up, AfterDayBeforeWakeUp and
		/// AfterDayBeforeSleep "n" days on at wake-up or bedtime; None gives -1.
		/// </summary>
		static long GetDeadline(MissionTimeLimitMode mode, string limit, long deliverLimit)
		{
			TimeManager time = Module<TimeManager>.Self;
			GameDateTime now = time.DateTime;
			switch (mode)
			{
				case MissionTimeLimitMode.YearMonthDay:
					return GameDateTime.ParseYearMonthDay(limit).AddDays(1).Ticks;
				case MissionTimeLimitMode.LeftDayHourMinute:
				{
					// For example, "1:2:30" gives now plus 1 day, 2 hours and 30 minutes. A
					// missing part or a non-number throws.
					string[] parts = limit.Split(':');
					return now.AddDays(int.Parse(parts[0])).AddHours(int.Parse(parts[1])).AddMinutes(int.Parse(parts[2])).Ticks;
				}
				case MissionTimeLimitMode.BeforeThisWeekMonthDay:
				{
					// Weeks are blocks of seven days counted from day 1. On day 10, (10-1)%7 = 2
					// and 7-2 = 5, so the deadline is day 15, the first day of the next block.
					GameDateTime day = new GameDateTime(now.Year, now.Month, now.Day);
					return day.AddDays(7 - (now.Day - 1) % 7).Ticks;
				}
				case MissionTimeLimitMode.BeforeWakeUpYearMonthDay:
				{
					GameDateTime date = GameDateTime.ParseYearMonthDay(limit);
					return time.GetWakeUpTime(date.Year, date.Month, date.Day).Ticks;
				}
				case MissionTimeLimitMode.AfterDayBeforeWakeUp:
				{
					GameDateTime date = now.AddDays(int.Parse(limit));
					return time.GetWakeUpTime(date.Year, date.Month, date.Day).Ticks;
				}
				case MissionTimeLimitMode.AfterDayBeforeSleep:
					// The deadline is the forced sleep time on the day n days from now.
					return time.GetForceSleepTime(now.AddDays(int.Parse(limit))).Ticks;
				case MissionTimeLimitMode.SameAsDeleverLimit:
					return deliverLimit;
				default:
					// None and any unlisted mode mean no deadline.
					return -1;
			}
		}

		public bool CheckDeliverOver()
		{
			// Reaching the deadline exactly already counts as over. A value of -1 never does.
			return deliverDeadline >= 0 && Now >= deliverDeadline;
		}

		public bool CheckSubmitOver()
		{
			return submitDeadline >= 0 && Now >= submitDeadline;
		}

		/// <summary>
		/// Less than a day left to submit.
		/// </summary>
		public bool CheckNearlyOver()
		{
			// For example, with a deadline of day 5 at 18:00, this is true from day 4 at 18:00
			// until just before day 5 at 18:00.
			return submitDeadline >= 0 && Now < submitDeadline && Now >= new GameDateTime(submitDeadline).AddDays(-1).Ticks;
		}

		/// <summary>
		/// Stops tracing every goal still running.
		/// </summary>
		public void EndMission(MissionEndResult result)
		{
			// Only goals still running change. Goals already accomplished or failed keep their
			// state.
			foreach (MissionTargetBase target in MissionTargetList)
			{
				if (target.state == MissionTargetState.Running)
				{
					target.state = result == MissionEndResult.Accomplished ? MissionTargetState.Accomplished : MissionTargetState.Failed;
					target.EndTrace();
				}
			}
			// Clearing the submit deadline makes CheckSubmitOver and CheckNearlyOver false
			// afterwards.
			submitDeadline = -1;
		}

		/// <summary>
		/// Deserialize reads fields in exactly this order. The rewards object must be non-null
		/// here.
		/// </summary>
		public void Serialize(BinaryWriter w)
		{
			w.Write(InstanceID);
			w.Write(MissionId);
			w.Write(MissionShowName);
			w.Write(MissionDescribe);
			w.Write(MissionReceiveNPC);
			w.Write(IsMain);
			w.Write(IsOrderMission);
			w.Write(PreTalk);
			w.Write((int)groupType);
			w.Write(groupId);
			w.Write((int)State);
			w.Write(accomplishedTimes);
			w.Write(failedTimes);
			WriteList(w, contents);
			WriteList(w, m_randomChoosableIndex);
			w.Write(randomPickIndex);
			w.Write(rewardPickIndex);
			w.Write(m_missionRewards.Money);
			w.Write(m_missionRewards.Exp);
			w.Write(m_missionRewards.Reputation);
			WriteIdCounts(w, m_missionRewards.ItemList);
			WriteIdCounts(w, m_missionRewards.FavorList);
			// A flag comes before the optional scene item so that Deserialize knows whether to
			// read it.
			w.Write(receiveSceneItem != null);
			if (receiveSceneItem != null)
			{
				w.Write((int)receiveSceneItem.type);
				w.Write(receiveSceneItem.id);
			}
			w.Write(MissionTargetList.Count);
			foreach (MissionTargetBase target in MissionTargetList)
			{
				// Each goal's type comes first so that Deserialize can create the right target
				// class before reading its data.
				w.Write((int)target.mType);
				target.Serialize(w);
			}
			WriteList(w, fullDetails);
			w.Write(deliverDeadline);
			w.Write(submitLimitTimeMode);
			w.Write(submitTimeLimit);
			w.Write(submitDeadline);
		}

		public void Deserialize(BinaryReader r)
		{
			InstanceID = r.ReadInt32();
			MissionId = r.ReadInt32();
			MissionShowName = r.ReadInt32();
			MissionDescribe = r.ReadInt32();
			MissionReceiveNPC = r.ReadInt32();
			IsMain = r.ReadBoolean();
			IsOrderMission = r.ReadBoolean();
			PreTalk = r.ReadString();
			groupType = (MissionGroupType)r.ReadInt32();
			groupId = r.ReadInt32();
			State = (MissionState)r.ReadInt32();
			accomplishedTimes = r.ReadInt32();
			failedTimes = r.ReadInt32();
			contents = ReadList(r);
			m_randomChoosableIndex = ReadList(r);
			choosableContent = new List<MissionContentBrief>();
			foreach (int index in m_randomChoosableIndex)
			{
				// choosableContent is not saved. It is rebuilt here from the indices and contents
				// read just before.
				choosableContent.Add(new MissionContentBrief(InstanceID, index, MissionShowName, contents[index]));
			}
			randomPickIndex = r.ReadInt32();
			rewardPickIndex = r.ReadInt32();
			// Rewards come back from the saved values rather than from MissionRewards.Get, so a
			// loaded order keeps its own pay.
			m_missionRewards = new MissionRewards { missionId = InstanceID };
			m_missionRewards.Money = r.ReadInt32();
			m_missionRewards.Exp = r.ReadInt32();
			m_missionRewards.Reputation = r.ReadInt32();
			m_missionRewards.ItemList = ReadIdCounts(r);
			m_missionRewards.FavorList = ReadIdCounts(r);
			if (r.ReadBoolean())
			{
				SceneItemType type = (SceneItemType)r.ReadInt32();
				receiveSceneItem = new SceneItemIdentity(type, r.ReadInt32());
			}
			int count = r.ReadInt32();
			MissionTargetList = new List<MissionTargetBase>();
			for (int i = 0; i < count; i++)
			{
				int type = r.ReadInt32();
				// The type and the owning mission are set before target.Deserialize, so the target
				// has both while it loads.
				MissionTargetBase target = MissionManager.GetInstance.CreateTarget(type);
				target.mType = (MissionTargetType)type;
				target.mission = this;
				target.Deserialize(r);
				MissionTargetList.Add(target);
			}
			fullDetails = ReadList(r);
			deliverDeadline = r.ReadInt64();
			submitLimitTimeMode = r.ReadInt32();
			submitTimeLimit = r.ReadString();
			submitDeadline = r.ReadInt64();
		}

		/// <summary>
		/// The format is the count followed by the values, which is what ReadList expects.
		/// </summary>
		static void WriteList(BinaryWriter w, List<int> list)
		{
			w.Write(list.Count);
			foreach (int value in list)
			{
				w.Write(value);
			}
		}

		static void WriteIdCounts(BinaryWriter w, List<IdCount> list)
		{
			w.Write(list.Count);
			foreach (IdCount ic in list)
			{
				w.Write(ic.id);
				w.Write(ic.count);
			}
		}

		static List<IdCount> ReadIdCounts(BinaryReader r)
		{
			int count = r.ReadInt32();
			List<IdCount> list = new List<IdCount>(count);
			for (int i = 0; i < count; i++)
			{
				list.Add(new IdCount(r.ReadInt32(), r.ReadInt32()));
			}
			return list;
		}

		static List<int> ReadList(BinaryReader r)
		{
			int count = r.ReadInt32();
			List<int> list = new List<int>(count);
			for (int i = 0; i < count; i++)
			{
				list.Add(r.ReadInt32());
			}
			return list;
		}
	}
}

/*
 * Holds the order_rewards table. Each row gives a required item with a count range, ranges for
 * gold, experience, likability and reputation rewards, a level and rank, a weight, a deadline, and
 * optional season and weather restrictions. LoadDataBase parses every row into a static dictionary
 * keyed by orderId and records the highest level in maxLevel. The instance checks IsRankOk,
 * IsSeasonOk and IsWeatherOk tell whether a row applies under given conditions, and lookups log an
 * error for unknown ids.
 */
using System.Collections.Generic;
using UnityEngine;
using Mono.Data.Sqlite;

namespace Cyrivan.Missions
{
	public class RequirementData
	{
		public int id;//本表格的唯一性
		public int itemId;//物品透传
		public DoubleInt itemCount;
		public DoubleInt rewardGold;
		public DoubleInt rewardExp;
	    public DoubleInt rewardLikability;
	    public DoubleInt rewardReputation;
		public int level;
		/// <summary>
		/// Taken from the second part of the level column; -1 means no rank limit.
		/// </summary>
		public int rank;
		public int weight;//对随机影响
		public int deadLine;
		public List<int> seasonReq;
		public List<int> weatherReq;
		public static int maxLevel;
		public static Dictionary<int, RequirementData> refDataDic;


		public RequirementData(int id,
							   int itemId,
							   DoubleInt itemCount,
							   DoubleInt rewardGold,
							   DoubleInt rewardExp,
	                           DoubleInt rewardLikability,
	                           DoubleInt rewardReputation,
							   int level,
							   int rank,
							   int weight,
							   int deadLine,
							   List<int> seasonReq,
							   List<int> weatherReq)
		{
			this.id = id;
			this.itemId = itemId;
			this.itemCount = itemCount;
			this.rewardGold = rewardGold;
			this.rewardExp = rewardExp;
	        this.rewardLikability = rewardLikability;
	        this.rewardReputation = rewardReputation;
			this.level = level;
			this.rank = rank;
			this.weight = weight;
			this.deadLine = deadLine;
			this.seasonReq = seasonReq;
			this.weatherReq = weatherReq;
		}
		///读取表信息
		public static void LoadDataBase()
		{
			refDataDic = new Dictionary<int, RequirementData>();
			// Reset on every load, so MaxLevel reflects only the rows read last.
			maxLevel = 0;
			SqliteDataReader reader = LocalDb.cur.ReadFullTable("order_rewards");
			while (reader.Read())
			{
				int id = reader.GetInt32(reader.GetOrdinal("orderId"));
				string itemReq = reader.GetString(reader.GetOrdinal("itemReq"));
				string gold = reader.GetString(reader.GetOrdinal("gold"));
				string exp = reader.GetString(reader.GetOrdinal("exp"));
				string relationship = reader.GetString(reader.GetOrdinal("relationship"));
	            string workshoppt = reader.GetString(reader.GetOrdinal("workshoppt"));
				string level = reader.GetString(reader.GetOrdinal("level"));
				// The level column is either "level" or "level_rank"; for example, "3_2" gives
				// level 3 and rank 2, while "3" gives rank -1.
				string[] levelSplit = level.Split('_');
				int level_first = int.Parse(levelSplit[0]);
				int level_second = -1;
				if (levelSplit.Length > 1)
				{
					level_second = int.Parse(levelSplit[1]);
				}
				int weight = reader.GetInt32(reader.GetOrdinal("weight"));
				int deadLine = reader.GetInt32(reader.GetOrdinal("deadline"));

				// itemReq has the form "itemId_range", and the range part is parsed by
				// DoubleInt.ParseDoubleId with '-' as the separator, the same way as the reward
				// columns.
				string[] itemSplit = itemReq.Split('_');
				int itemId = int.Parse(itemSplit[0]);
				DoubleInt itemCount = DoubleInt.ParseDoubleId(itemSplit[1], '-');

				List<int> seasonReq = new List<int>();
				List<int> weatherReq = new List<int>();
				string seasonStr = reader.GetString(reader.GetOrdinal("season"));
				string weatherStr = reader.GetString(reader.GetOrdinal("weather"));
				// An empty value or "-1" leaves the list empty, which accepts any season;
				// otherwise the value is a comma list of ints. Weather is handled the same way.
				if (!string.IsNullOrEmpty(seasonStr) && seasonStr != "-1")
				{
					string[] seasonSplit = seasonStr.Split(',');
					foreach (string s in seasonSplit)
					{
						seasonReq.Add(int.Parse(s));
					}
				}
				if (!string.IsNullOrEmpty(weatherStr) && weatherStr != "-1")
				{
					string[] weatherSplit = weatherStr.Split(',');
					foreach (string s in weatherSplit)
					{
						weatherReq.Add(int.Parse(s));
					}
				}
				if(level_first > maxLevel)
				{
					maxLevel = level_first;
				}
	            // level_second is passed as the rank parameter. A repeated orderId makes
	            // Dictionary.Add throw.
	            refDataDic.Add(id, new RequirementData(id, itemId, itemCount,
	                DoubleInt.ParseDoubleId(gold, '-'), DoubleInt.ParseDoubleId(exp, '-'),
	                DoubleInt.ParseDoubleId(relationship, '-'), DoubleInt.ParseDoubleId(workshoppt, '-'),
	                level_first,
	                level_second, weight, deadLine, seasonReq, weatherReq));
			}
		}

		public static void ClearData()
		{
			refDataDic = null;
		}

		public static RequirementData GetRefData(int id)
		{
			if (refDataDic.ContainsKey(id))
			{
				return refDataDic[id];
			}
			// Unknown ids log an error and return null.
			Debug.LogError("ReqId error!" + id);
			return null;
		}

		public static int MaxLevel
		{
			get
			{
				return maxLevel;
			}
		}

		public static int GetRefDataItemId(int id)
		{
			if (refDataDic.ContainsKey(id))
			{
				return refDataDic[id].itemId;
			}
			Debug.LogError("reqId error! " + id);
			// Unknown ids log an error and return the fixed item id 4000001 instead of failing.
			return 4000001;
		}

		private bool RequireRank
		{
			get
			{
				return rank != -1;
			}
		}

		public bool IsRankOk(int rank)
		{
			// Example with rank 3: a rank of 2 or 3 passes and 4 fails; with rank -1, every rank
			// passes.
			if (RequireRank && rank > this.rank)
				return false;
			return true;
		}

		public bool IsSeasonOk(int season)
		{
			// An empty list accepts every season; otherwise the given season must be in the list.
			if (seasonReq.Count > 0 && !seasonReq.Contains(season))
				return false;
			return true;
		}

		public bool IsWeatherOk(int weather)
		{
			// Works like the season check: an empty list accepts any weather.
			if (weatherReq.Count > 0 && !weatherReq.Contains(weather))
				return false;
			return true;
		}
	}
}

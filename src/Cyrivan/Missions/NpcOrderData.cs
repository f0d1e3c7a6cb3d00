/*
 * Loads per-NPC order configuration from the order_deliver_npc table into a static dictionary
 * keyed by npc id, and offers lookups and random picks over it. Each row's Req_Des_Dial column
 * holds '#'-separated entries parsed by ReqDescSubData, or "-1" for none. LoadDataBase must run
 * before any lookup, and ClearData sets the dictionary to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Mono.Data.Sqlite;

namespace Cyrivan.Missions
{
	/// <summary>
	/// 描述数据库中的子项数据
	/// </summary>
	public class ReqDescSubData
	{
		public List<int> reqGroupId;
		public List<int> reqDesc;
		public string submitDialog;

		public ReqDescSubData(string dataStr)
		{
			// The format is "groups|descs|dialog", for example "1,2|10,11|text": group and
			// description ids are comma lists, and the third piece is kept as text.
			string[] splitStr = dataStr.Split('|');
			reqGroupId = GameUtils.GetStringListInt(splitStr[0], ',');
			reqDesc = GameUtils.GetStringListInt(splitStr[1], ',');
			submitDialog = splitStr[2];
		}

		public int GetRandomDesc(System.Random rand = null)
		{
			if (rand == null)
			{
				// A fresh Random is created when the caller passes none; passing one lets several
				// picks share one sequence.
				rand = new System.Random();
			}
			return reqDesc[rand.Next(reqDesc.Count)];
		}
	}
	/// <summary>
	/// 这里的成员代表有Npc的配置属性
	/// </summary>
	public class NpcOrderData
	{
		public int npcId;
		public int orgId;
		public List<ReqDescSubData> reqDescSubList;
		public string modelPath;
		public static Dictionary<int, NpcOrderData> refDataDic;

		public NpcOrderData(int npcId,
							int orgId,
							List<ReqDescSubData> reqDescSubList,
							string modelPath)
		{
			this.npcId = npcId;
			this.orgId = orgId;
			this.reqDescSubList = reqDescSubList;
			this.modelPath = modelPath;
		}

		public bool HasPersonalRequire
		{
			get
			{
				// True when the row had entries, that is, its column was not "-1".
				return reqDescSubList.Count > 0;
			}
		}

		public static void LoadDataBase()
		{
			refDataDic = new Dictionary<int, NpcOrderData>();

			SqliteDataReader reader = LocalDb.cur.ReadFullTable("order_deliver_npc");

			while (reader.Read())
			{
				int npcId = reader.GetInt32(reader.GetOrdinal("deliver_npc"));
				int orgId = reader.GetInt32(reader.GetOrdinal("orgId"));
				string descDialStr = reader.GetString(reader.GetOrdinal("Req_Des_Dial"));

				List<ReqDescSubData> reqDescSubList = new List<ReqDescSubData>(); 
				if (descDialStr != "-1")
				{
					string[] descDialSplit = descDialStr.Split('#');
					foreach (string subStr in descDialSplit)
					{
						reqDescSubList.Add(new ReqDescSubData(subStr));
					}
				}

				string modelPath = reader.GetString(reader.GetOrdinal("paper"));
				// Dictionary.Add throws on a repeated npc id, so each deliver_npc value must be
				// unique in the table.
				refDataDic.Add(npcId, new NpcOrderData(npcId, orgId, reqDescSubList, modelPath));
			}
	    }

		public static void ClearData()
		{
			refDataDic = null;
		}

		public static NpcOrderData GetRefData(int id)
		{
			if (refDataDic.ContainsKey(id))
			{
				return refDataDic[id];
			}
			return null;
		}

	    public static List<NpcOrderData> GetRandomData(int count, System.Random rand)
	    {
	        // Passes all loaded entries, with count and rand, to MathUtils.RandomPick and returns
	        // its result as a list.
	        return  MathUtils.RandomPick(refDataDic.Values, count, rand).ToList();
	    }
	}
}

/*
 * Loads per-organization order configuration from the order_deliver_org table into a static
 * dictionary keyed by orgId. Each row's Req_Des_NpcDial column holds '#'-separated entries, or
 * "-1" for none. Each entry lists request groups, description ids and one dialog per NPC, which
 * GetNpcSubmitDialog looks up by npc id. LoadDataBase must run before GetRefData, and ClearData
 * sets the dictionary to null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Mono.Data.Sqlite;

namespace Cyrivan.Missions
{
	/// <summary>
	/// 这里的成员代表联系tocuh的npc的配置属性
	/// </summary>
	public class ReqDescNpcSubData
	{
		public List<int> reqGroupId;
		public List<int> reqDesc;
		public List<int> npcIdList;
		public List<string> submitDialogList;

		public ReqDescNpcSubData(string dataStr)
		{
			// The format is "groups|descs|npc=dialog+npc=dialog"; for example, "1|10,11|5=a+6=b"
			// gives npc ids 5 and 6 with dialogs a and b.
			string[] splitStr = dataStr.Split('|');
			reqGroupId = GameUtils.GetStringListInt(splitStr[0], ',');
			reqDesc = GameUtils.GetStringListInt(splitStr[1], ',');
			string[] npcReqDialogSplit = splitStr[2].Split('+');
			// npcIdList and submitDialogList are parallel lists: the dialog at index i belongs to
			// the npc at index i.
			npcIdList = new List<int>();
			submitDialogList = new List<string>();
			foreach (string str in npcReqDialogSplit)
			{
				string[] pair = str.Split('=');
				npcIdList.Add(int.Parse(pair[0]));
				submitDialogList.Add(pair[1]);
			}
		}

		public int GetRandomDesc(System.Random rand = null)
		{
			if (rand == null)
			{
				rand = new System.Random();
			}
			// Without a caller-supplied Random, each call draws from a newly created one.
			return reqDesc[rand.Next(reqDesc.Count)];
		}

		public string GetNpcSubmitDialog(int npcId)
		{
			int index = npcIdList.FindIndex(it => it == npcId);
			// An NPC that is not listed gets an empty string; if an id repeats, the first pair
			// wins.
			if (index == -1)
			{
				return string.Empty;
			}
			return submitDialogList[index];
		}
	}

	/// <summary>
	/// 这里的成员代表联系tocuh的npc的公会配置属性
	/// </summary>
	public class OrganizationOrderData
	{
		public int orgId;
		public int nameId;
		public List<ReqDescNpcSubData> reqDescNpcSubList;
		public string modelPath;
		public static Dictionary<int, OrganizationOrderData> refDataDic;

		public OrganizationOrderData(int orgId,
									int nameId,
									List<ReqDescNpcSubData> reqDescNpcSubList,
									string modelPath)
		{
			this.orgId = orgId;
			this.nameId = nameId;
			this.reqDescNpcSubList = reqDescNpcSubList;
			this.modelPath = modelPath;
		}

		public static void LoadDataBase()
		{
			refDataDic = new Dictionary<int, OrganizationOrderData>();

			SqliteDataReader reader = LocalDb.cur.ReadFullTable("order_deliver_org");

			while (reader.Read())
			{
				int orgId = reader.GetInt32(reader.GetOrdinal("orgId"));
				// The orgName column is read as an int and stored as nameId.
				int orgName = reader.GetInt32(reader.GetOrdinal("orgName"));
				string descDialStr = reader.GetString(reader.GetOrdinal("Req_Des_NpcDial"));

				List<ReqDescNpcSubData> reqDescNpcSubList = new List<ReqDescNpcSubData>(); 
				if (descDialStr != "-1")
				{
					string[] descDialSplit = descDialStr.Split('#');
					foreach (string subStr in descDialSplit)
					{
						reqDescNpcSubList.Add(new ReqDescNpcSubData(subStr));
					}
				}

				string modelPath = reader.GetString(reader.GetOrdinal("paper"));
				// A repeated orgId makes Dictionary.Add throw.
				refDataDic.Add(orgId, new OrganizationOrderData(orgId, orgName, reqDescNpcSubList, modelPath));
			}
		}

		public static void ClearData()
		{
			refDataDic = null;
		}

		public static OrganizationOrderData GetRefData(int id)
		{
			// Returns null for an unknown id; a null dictionary after ClearData makes this call
			// throw.
			if (refDataDic.ContainsKey(id))
			{
				return refDataDic[id];
			}
			return null;
		}
	}
}

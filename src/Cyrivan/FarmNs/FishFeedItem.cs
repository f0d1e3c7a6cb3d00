/*
 * Reads the Fish_Food table once, on first use of the type, into one record per feed item with its
 * recovery amount. GetData returns the first record with the item id or null, and HasId tests
 * whether such a record exists.
 */
using Cyrivan.ModuleNs;
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.FarmNs
{
	public class FishFeedItem {
		/// <summary> 道具编号 </summary>
		[DbReader.DbField("ItemId", ',')]
		public int ItemId { get; set; }
		/// <summary> 饵料恢复量 </summary>
		[DbReader.DbField("HpMax", ',')]
		public float recovery { get; set; }

		private static List<FishFeedItem> LoadData()
		{
			var reader = LocalDb.cur.ReadFullTable("Fish_Food");
			var result = DbReader.Read<FishFeedItem>(reader, 20);
			return result;
		}

		private static List<FishFeedItem> datas = LoadData();

		public static FishFeedItem GetData(int id)
		{
			return datas.Find(o => o.ItemId == id);
		}

		public static bool HasId(int id)
		{
			return datas.Find(o => o.ItemId == id) != null;
		}
	}
}

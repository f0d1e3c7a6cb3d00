/*
 * Binary save records for the board and the creation site. Each writes its own fields after the
 * base SceneItemData fields and reads them back in the same order, so Serialize and Deserialize
 * must change together.
 */
using System.Collections.Generic;
using System.IO;

namespace RensaTia
{
	public class SceneItemCreationBoardData : SceneItemData
	{
		public int connectCreationItemId;

		public int creationId;

		public SceneItemCreationBoardData()
		{
			m_type = SceneItemType.CreationBoard;
		}

		public override void Serialize(BinaryWriter w)
		{
			base.Serialize(w);
			w.Write(connectCreationItemId);
			w.Write(creationId);
		}

		public override void Deserialize(BinaryReader r, int version)
		{
			base.Deserialize(r, version);
			connectCreationItemId = r.ReadInt32();
			creationId = r.ReadInt32();
		}
	}
	public class SceneItemCreationData : SceneItemData
	{
		public int refId;

		public bool allSet;

		public List<CPartsSaveData> partDataList;

		public bool isPreviewModel;

		public SceneItemCreationData()
		{
			m_type = SceneItemType.Creation;
		}

		public override void Serialize(BinaryWriter w)
		{
			base.Serialize(w);
			w.Write(refId);
			w.Write(allSet);
			// The count prefix tells Deserialize how many part records follow; partDataList must
			// be non-null when this runs.
			w.Write(partDataList.Count);
			foreach (CPartsSaveData partData in partDataList)
			{
				partData.Serialize(w);
			}
			// Written after the part records, matching the read order.
			w.Write(isPreviewModel);
		}

		public override void Deserialize(BinaryReader r, int version)
		{
			base.Deserialize(r, version);
			refId = r.ReadInt32();
			allSet = r.ReadBoolean();
			int num = r.ReadInt32();
			// Creates a new list even when the count is 0, so loaded data never holds a null part
			// list.
			partDataList = new List<CPartsSaveData>();
			for (int i = 0; i < num; i++)
			{
				CPartsSaveData cPartsSaveData = new CPartsSaveData();
				cPartsSaveData.Deserialize(r, version);
				partDataList.Add(cPartsSaveData);
			}
			isPreviewModel = r.ReadBoolean();
		}
	}
}

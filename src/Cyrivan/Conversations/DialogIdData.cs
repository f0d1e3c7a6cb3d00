using System.Collections.Generic;

namespace Cyrivan.Conversations
{
	/// <summary>
	/// One entry of a dialog unit: an id and what it names (a base sentence, a text, a segment, a
	/// talk), or a segment written out in customizedStr. In a unit string an entry is "id" for a
	/// base, "id_0" a text, "id_1" a segment, "id_2" a talk, "-3#segmentBase" and "-4#segment"
	/// the customized kinds (ConvSegmentBase and ConvSegment give their formats).
	/// </summary>
	public class DialogIdData
	{
		public int id;
		public DialogIdType type;
		public string customizedStr;

		public DialogIdData(int id, DialogIdType type)
		{
			this.id = id;
			this.type = type;
		}

		public DialogIdData(DialogIdType type, string customizedStr)
		{
			this.type = type;
			this.customizedStr = customizedStr;
		}

		/// <summary>
		/// The dialogs of a string of units split on ';'.
		/// </summary>
		public static List<DialogOne> GetDialogIdDataFromStr(string str)
		{
			List<DialogOne> list = new List<DialogOne>();
			foreach (string unit in str.Split(';'))
			{
				list.Add(DialogUnit.GetDialogOneFromUnitStr(unit));
			}
			return list;
		}

		public static DialogIdData Parse(string entry)
		{
			int sharp = entry.IndexOf('#');
			if (sharp > 0)
			{
				DialogIdType customized = entry.Substring(0, sharp) == "-4" ? DialogIdType.CustomizedSeg : DialogIdType.CustomizedSegBase;
				return new DialogIdData(customized, entry.Substring(sharp + 1));
			}
			string[] parts = entry.Split('_');
			DialogIdType type = DialogIdType.BaseId;
			if (parts.Length > 1 && int.Parse(parts[1]) >= 0)
			{
				type = (DialogIdType)int.Parse(parts[1]);
			}
			return new DialogIdData(int.Parse(parts[0]), type);
		}

		public override string ToString()
		{
			switch (type)
			{
				case DialogIdType.BaseId:
					return id.ToString();
				case DialogIdType.CustomizedSegBase:
					return "-3#" + customizedStr;
				case DialogIdType.CustomizedSeg:
					return "-4#" + customizedStr;
				default:
					return id + "_" + (int)type;
			}
		}
	}

	/// <summary>
	/// A dialog unit string: DialogIdData entries split on ','.
	/// </summary>
	public static class DialogUnit
	{
		/// <summary>
		/// Null for an empty string. customizedStr, if given, goes to every entry.
		/// </summary>
		public static DialogOne GetDialogOneFromUnitStr(string unitStr, string customizedStr = null)
		{
			if (string.IsNullOrEmpty(unitStr))
			{
				return null;
			}
			DialogOne dOne = new DialogOne();
			foreach (string entry in unitStr.Split(','))
			{
				DialogIdData data = DialogIdData.Parse(entry.Trim());
				if (customizedStr != null)
				{
					data.customizedStr = customizedStr;
				}
				dOne.AddData(data);
			}
			return dOne;
		}
	}

	/// <summary>
	/// A dialog: its entries played one after another.
	/// </summary>
	public class DialogOne
	{
		List<DialogIdData> datas = new List<DialogIdData>();
		int index;

		public DialogOne()
		{
		}

		public DialogOne(DialogIdData data)
		{
			AddData(data);
		}

		public void AddData(DialogIdData data)
		{
			datas.Add(data);
		}

		public DialogIdData CurrentData
		{
			get { return index < datas.Count ? datas[index] : null; }
		}

		public bool HasNext
		{
			get { return index + 1 < datas.Count; }
		}

		public void Next()
		{
			index++;
		}

		/// <summary>
		/// The unit string of the whole dialog (DialogUnit.GetDialogOneFromUnitStr reads it back).
		/// </summary>
		public string ToStrData()
		{
			List<string> entries = new List<string>();
			foreach (DialogIdData data in datas)
			{
				entries.Add(data.ToString());
			}
			return string.Join(",", entries.ToArray());
		}

		public override string ToString()
		{
			return ToStrData() + " @" + index;
		}
	}
}

using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.Conversations
{
	/// <summary>
	/// One base of the "Conv_Base" table: a sentence or a choice line, its text, and the
	/// animation and expression the speaker plays with it.
	/// </summary>
	public class ConvBase
	{
		[DbReader.DbField("ID", ',')]
		public int id;
		[DbReader.DbField("Type", ',')]
		public int typeId;
		[DbReader.DbField("Trans_ID", ',')]
		public int transId;
		[DbReader.DbField("Animation", ',')]
		public string animation;
		[DbReader.DbField("Expression", ',')]
		public string expression;

		static Dictionary<int, ConvBase> bases = new Dictionary<int, ConvBase>();

		public ConvBaseType type
		{
			get { return (ConvBaseType)typeId; }
		}

		public static void LoadData()
		{
			bases.Clear();
			foreach (ConvBase b in DbReader.Read<ConvBase>(LocalDb.cur.ReadFullTable("Conv_Base"), 64))
			{
				bases[b.id] = b;
			}
		}

		public static void ClearData()
		{
			bases.Clear();
		}

		/// <summary>
		/// A base missing from the table is logged and shown as its id's text.
		/// </summary>
		public static ConvBase Get(int id)
		{
			ConvBase b;
			if (!bases.TryGetValue(id, out b))
			{
				Debug.LogError("ConvBase not found: " + id);
				b = new ConvBase { id = id, transId = id, animation = string.Empty, expression = string.Empty };
			}
			return b;
		}
	}

	/// <summary>
	/// An option of the choice menu or of a choice line.
	/// </summary>
	public class ConvBChoice
	{
		public ChoiceType choiceType;
		public int relatedId;
		public bool relatedToMission;
		public bool canClick = true;
	}
}

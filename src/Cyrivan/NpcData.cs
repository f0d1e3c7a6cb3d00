using Fenbemex;
using Cyrivan.NpcRepositoryNs;

namespace Cyrivan
{
	/// <summary>
	/// One villager row of the "NpcRepository" table (NpcRepository.OnLoad); Parse fills the
	/// fields read from text columns after DbReader has set the rest.
	/// </summary>
	public class NpcData
	{
		[DbReader.DbField("ID", ',')]
		public int id;
		[DbReader.DbField("Actor_ID", ',')]
		public int actorId;
		[DbReader.DbField("Name_ID", ',')]
		public int nameID;
		[DbReader.DbField("Identity", ',')]
		public int identity;
		[DbReader.DbField("Gender", ',')]
		public int gender;
		[DbReader.DbField("Talk_ID", ',')]
		public int talkId;
		[DbReader.DbField("Store_ID", ',')]
		public int storeId;
		[DbReader.DbField("VoiceLine_ID", ',')]
		public int voiceLineId;
		[DbReader.DbField("Faction_ID", ',')]
		public int factionId;
		[DbReader.DbField("Gift_ID", ',')]
		public int giftID;
		[DbReader.DbField("Inital_Favor", ',')]
		public int inital_Favor;
		[DbReader.DbField("Favor_Combat", ',')]
		public int Favor_Combat;
		[DbReader.DbField("AddLike", ',')]
		public int addLike;
		[DbReader.DbField("PK_BaseID", ',')]
		public int pk_BaseID;
		[DbReader.DbField("Food_GroupID", ',')]
		public int Food_GroupID;
		[DbReader.DbField("Date_GrpID", ',')]
		public int date_grpID;
		[DbReader.DbField("Date_Time", ';')]
		public string date_time;
		[DbReader.DbField("TeeterGame_ID", ',')]
		public int TeeterGame_ID;
		[DbReader.DbField("SwingGame_ID", ',')]
		public int SwingGame_ID;
		[DbReader.DbField("ConstellationGame_ID", ',')]
		public int ConstellationGame_ID;
		[DbReader.DbField("AudioLip", ',')]
		public string AudioLip;
		[DbReader.DbField("FestivalTag", ',')]
		public string[] FestivalTag;
		[DbReader.DbField("Interact", ',')]
		public int interact;
		[DbReader.DbField("Birthday", ',')]
		public string birthdayStr;
		[DbReader.DbField("SayHi", ',')]
		public int[] sayHi;
		[DbReader.DbField("SayBye", ',')]
		public int[] sayBye;

		public InteractType Interact;
		public GameDateTime Birthday;

		/// <summary>
		/// Interact is the column's flag mask; Birthday is "M/D", empty for none.
		/// </summary>
		public void Parse()
		{
			Interact = (InteractType)interact;
			if (HasBirthday())
			{
				Birthday = GameDateTime.ParseYearMonthDay(birthdayStr);
			}
		}

		public bool HasBirthday()
		{
			return !string.IsNullOrEmpty(birthdayStr);
		}

		/// <summary>
		/// One of the greeting voice ids at random, -1 for none.
		/// </summary>
		public int GetSayHiId()
		{
			return PickOne(sayHi);
		}

		public int GetSayByeHiId()
		{
			return PickOne(sayBye);
		}

		static int PickOne(int[] ids)
		{
			if (ids == null || ids.Length == 0)
			{
				return -1;
			}
			return ids[UnityEngine.Random.Range(0, ids.Length)];
		}
	}
}

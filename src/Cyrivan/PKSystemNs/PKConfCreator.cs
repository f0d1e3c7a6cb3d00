using System.Collections.Generic;
using Cyrivan.ModuleNs;

namespace Cyrivan.PKSystemNs
{
	/// <summary>
	/// A villager's duel setup, a row of the "PK_Base" table (NpcData.pk_BaseID): Times and
	/// MultiID split on '|' in step; Times entries "Default", "N", "N-M" or "N-Infinity" (duels
	/// fought so far); a MultiID entry is the PK_Multi ids of each day's rivals, ',' within a day,
	/// ';' between days.
	/// </summary>
	public class PK_BaseConfInfo
	{
		[DbReader.DbField("PK_BaseID", ',')]
		public int PK_BaseID;
		[DbReader.DbField("Times", ',')]
		public string Times;
		[DbReader.DbField("MultiID", ',')]
		public string MultiID;
	}

	/// <summary>
	/// One duellist, a row of the "PK_Multi" table: a villager (is_NPC 1, linkID its actor) or an
	/// actor made for the duel (linkID its type); dialog ids of PK_Dialog, 0 for none; the gold the
	/// player may drop "min-max"; the arena prefab.
	/// </summary>
	public class PK_MultiConfInfo
	{
		[DbReader.DbField("MultiID", ',')]
		public int multiID;
		[DbReader.DbField("Is_NPC", ',')]
		public int is_NPC;
		[DbReader.DbField("LinkID", ',')]
		public int linkID;
		[DbReader.DbField("Is_Audience", ',')]
		public int is_Audience;
		[DbReader.DbField("HpPercentage", ',')]
		public float hpPercentage;
		[DbReader.DbField("Begin_Dialog", ',')]
		public int begin_Dialog;
		[DbReader.DbField("Win_Dialog", ',')]
		public int win_Dialog;
		[DbReader.DbField("Fail_Dialog", ',')]
		public int fail_Dialog;
		[DbReader.DbField("Defeated_Dialog", ',')]
		public int defeated_Dialog;
		[DbReader.DbField("Surrender_Dialog", ',')]
		public int surrender_Dialog;
		[DbReader.DbField("PK_Drop", ',')]
		public int pk_Drop;
		[DbReader.DbField("PK_PlayerDropGold", ',')]
		public string pk_PlayerDropGold;
		[DbReader.DbField("Win_Favor", ',')]
		public int win_Favor;
		[DbReader.DbField("Fail_Favor", ',')]
		public int fail_Favor;
		[DbReader.DbField("PK_CombatConf", ',')]
		public string pk_CombatConf;
		[DbReader.DbField("PK_Surrender", ',')]
		public int surrender;

		public bool pk_Surrender
		{
			get { return surrender == 1; }
		}
	}

	/// <summary>
	/// A duel line, a row of the "PK_Dialog" table: bubble ids split on ','.
	/// </summary>
	public class PK_DialogConfInfo
	{
		[DbReader.DbField("DialogID", ',')]
		public int DialogID;
		[DbReader.DbField("Dialog", ',')]
		public string Dialog;
	}

	public class PK_BaseConfCreator : Module<PK_BaseConfCreator>
	{
		public List<PK_BaseConfInfo> PKBaseConfList { get; private set; }

		protected override void OnLoad()
		{
			base.OnLoad();
			PKBaseConfList = DbReader.Read<PK_BaseConfInfo>(LocalDb.cur.ReadFullTable("PK_Base"), 20);
		}
	}

	public class PK_MultiConfCreator : Module<PK_MultiConfCreator>
	{
		public List<PK_MultiConfInfo> PKMultiList { get; private set; }

		protected override void OnLoad()
		{
			base.OnLoad();
			PKMultiList = DbReader.Read<PK_MultiConfInfo>(LocalDb.cur.ReadFullTable("PK_Multi"), 20);
		}
	}

	public class PK_DialogConfCreator : Module<PK_DialogConfCreator>
	{
		public List<PK_DialogConfInfo> DialogConfList { get; private set; }

		protected override void OnLoad()
		{
			base.OnLoad();
			DialogConfList = DbReader.Read<PK_DialogConfInfo>(LocalDb.cur.ReadFullTable("PK_Dialog"), 20);
		}
	}
}

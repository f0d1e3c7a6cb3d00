/*
 * Each field's DbField attribute names the column it is filled from, and every field passes ',' to
 * it. The confess, propose and break-up columns are single strings. The other columns are id
 * arrays that come in Date_ and Play_ pairs.
 */
namespace Cyrivan.NpcTalkNs
{
	/// <summary>
	/// One row of the "Date_Dialog" table (NpcRepository.OnLoad): a villager's dialog units for
	/// confessing, proposing and breaking up, and the base ids picked at random for each turn of
	/// a date (date*) or a play meeting (play*).
	/// </summary>
	public class NpcTalkData
	{
		[Cyrivan.DbReader.DbField("Talk_ID", ',')]
		public int talkId;
		[Cyrivan.DbReader.DbField("Confess_Accept", ',')]
		public string confessAccept;
		[Cyrivan.DbReader.DbField("Confess_Refuse", ',')]
		public string confessRefuse;
		[Cyrivan.DbReader.DbField("Confess_LackItem", ',')]
		public string confessLackItem;
		[Cyrivan.DbReader.DbField("Propose_Accept", ',')]
		public string proposeAccept;
		[Cyrivan.DbReader.DbField("Propose_Refuse", ',')]
		public string proposeRefuse;
		[Cyrivan.DbReader.DbField("Propose_LackItem", ',')]
		public string proposeLackItem;
		[Cyrivan.DbReader.DbField("BreakUp", ',')]
		public string breakUp;
		[Cyrivan.DbReader.DbField("Date_Start", ',')]
		public int[] dateStart;
		[Cyrivan.DbReader.DbField("Play_Start", ',')]
		public int[] playStart;
		[Cyrivan.DbReader.DbField("Date_MissedContract", ',')]
		public int[] dateMissedContract;
		[Cyrivan.DbReader.DbField("Play_MissedContract", ',')]
		public int[] playMissedContract;
		[Cyrivan.DbReader.DbField("Date_GiveUpHappy", ',')]
		public int[] dateGiveUpHappy;
		[Cyrivan.DbReader.DbField("Play_GiveUpHappy", ',')]
		public int[] playGiveUpHappy;
		[Cyrivan.DbReader.DbField("Date_GiveUpUnHappy", ',')]
		public int[] dateGiveUpUnHappy;
		[Cyrivan.DbReader.DbField("Play_GiveUpUnHappy", ',')]
		public int[] playGiveUpUnHappy;
		[Cyrivan.DbReader.DbField("Date_ActionValueHappy", ',')]
		public int[] dateActionValueHappy;
		[Cyrivan.DbReader.DbField("Play_ActionValueHappy", ',')]
		public int[] playActionValueHappy;
		[Cyrivan.DbReader.DbField("Date_ActionValueUnHappy", ',')]
		public int[] dateActionValueUnHappy;
		[Cyrivan.DbReader.DbField("Play_ActionValueUnHappy", ',')]
		public int[] playActionValueUnHappy;
		[Cyrivan.DbReader.DbField("Date_TimeOutHappy", ',')]
		public int[] dateTimeOutHappy;
		[Cyrivan.DbReader.DbField("Play_TimeOutHappy", ',')]
		public int[] playTimeOutHappy;
		[Cyrivan.DbReader.DbField("Date_TimeOutUnHappy", ',')]
		public int[] dateTimeOutUnHappy;
		[Cyrivan.DbReader.DbField("Play_TimeOutUnHappy", ',')]
		public int[] playTimeOutUnHappy;
		[Cyrivan.DbReader.DbField("Date_MoodValue", ',')]
		public int[] dateMoodValue;
		[Cyrivan.DbReader.DbField("Play_MoodValue", ',')]
		public int[] playMoodValue;
		[Cyrivan.DbReader.DbField("Date_Interrupt", ',')]
		public int[] dateInterrupt;
		[Cyrivan.DbReader.DbField("Play_Interrupt", ',')]
		public int[] playInterrupt;
		[Cyrivan.DbReader.DbField("Date_Jealous", ',')]
		public int[] dateJealous;
		[Cyrivan.DbReader.DbField("Play_Jealous", ',')]
		public int[] playJealous;
	}
}

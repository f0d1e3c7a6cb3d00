using System.Collections.Generic;
using UnityEngine;
using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;

namespace Cyrivan.Conversations
{
	/// <summary>
	/// One line of a segment: "sentence&amp;choice&amp;choice=tag", base ids from Conv_Base. The
	/// first base is what the speaker says; each further base is an option the player picks; the
	/// tag after '=' names, split on '_', the segment each option leads to within a talk.
	/// </summary>
	public class ConvSegmentBase
	{
		public int index;
		public List<ConvBase> bases = new List<ConvBase>();
		public int[] branches = new int[0];

		public ConvSegmentBase(int index, string str)
		{
			this.index = index;
			string[] parts = str.Split('=');
			foreach (string id in parts[0].Split('&'))
			{
				bases.Add(ConvBase.Get(int.Parse(id)));
			}
			if (parts.Length > 1)
			{
				string[] tags = parts[1].Split('_');
				branches = new int[tags.Length];
				for (int i = 0; i < tags.Length; i++)
				{
					branches[i] = int.Parse(tags[i]);
				}
			}
		}

		public ConvSegmentBase(string customizedStr, int index) : this(index, customizedStr)
		{
		}

		public bool IsChoice
		{
			get { return bases.Count > 1; }
		}

		public int FirstBaseTranslation
		{
			get { return bases[0].transId; }
		}

		public string FirstBaseAnimation
		{
			get { return bases[0].animation ?? string.Empty; }
		}

		public string FirstBaseExpression
		{
			get { return bases[0].expression ?? string.Empty; }
		}

		/// <summary>
		/// content gets the sentence; each option is added to choices and its text returned, null
		/// for a line without options.
		/// </summary>
		public List<string> GetTileAndChoice(out string content, ref List<ConvBChoice> choices)
		{
			content = TextMgr.GetStr(FirstBaseTranslation);
			if (!IsChoice)
			{
				return null;
			}
			List<string> list = new List<string>();
			for (int i = 1; i < bases.Count; i++)
			{
				list.Add(TextMgr.GetStr(bases[i].transId));
				choices.Add(new ConvBChoice { choiceType = ChoiceType.Normal, relatedId = bases[i].id });
			}
			return list;
		}

		/// <summary>
		/// The segment the option leads to, 0 to go on in order.
		/// </summary>
		public int GetBranch(int choiceIndex)
		{
			return choiceIndex >= 0 && choiceIndex < branches.Length ? branches[choiceIndex] : 0;
		}
	}

	/// <summary>
	/// A segment of the "Conv_Segment" table: who speaks to whom and its lines, split on ';'.
	/// Speaker ids: -1 the villager the talk began with, -2 the player, others an actor's id.
	/// </summary>
	public class ConvSegment
	{
		public const int StartTalkActor = -1;
		public const int PlayerActor = -2;

		[DbReader.DbField("ID", ',')]
		public int id;
		[DbReader.DbField("Speaker", ',')]
		public int speakerId;
		[DbReader.DbField("SpeakTo", ',')]
		public int speakToId;
		[DbReader.DbField("Bases", ';')]
		public string[] basesStr;

		public List<ConvSegmentBase> segmentBaseList = new List<ConvSegmentBase>();

		static Dictionary<int, ConvSegment> segments = new Dictionary<int, ConvSegment>();

		public ConvSegment()
		{
		}

		/// <summary>
		/// A customized segment: its lines split on ';', said by the villager to the player.
		/// </summary>
		public ConvSegment(string customizedStr)
		{
			speakerId = StartTalkActor;
			speakToId = PlayerActor;
			basesStr = customizedStr.Split(';');
			Parse();
		}

		void Parse()
		{
			segmentBaseList.Clear();
			for (int i = 0; i < basesStr.Length; i++)
			{
				segmentBaseList.Add(new ConvSegmentBase(i, basesStr[i]));
			}
		}

		public static void LoadData()
		{
			segments.Clear();
			foreach (ConvSegment seg in DbReader.Read<ConvSegment>(LocalDb.cur.ReadFullTable("Conv_Segment"), 64))
			{
				segments[seg.id] = seg;
			}
		}

		public static void ClearData()
		{
			segments.Clear();
		}

		/// <summary>
		/// Lines are read from Conv_Base on first use, so segments can load before the bases.
		/// </summary>
		public static ConvSegment Get(int id)
		{
			ConvSegment seg;
			if (!segments.TryGetValue(id, out seg))
			{
				Debug.LogError("ConvSegment not found: " + id);
				return null;
			}
			if (seg.segmentBaseList.Count == 0)
			{
				seg.Parse();
			}
			return seg;
		}

		public ConvSegmentBase NextSegmentBase(ConvSegmentBase cur)
		{
			int next = segmentBaseList.IndexOf(cur) + 1;
			return next > 0 && next < segmentBaseList.Count ? segmentBaseList[next] : null;
		}

		public static Actor GetSpeakerOrSpeakTo(int id, Actor startTalkActor)
		{
			if (id == StartTalkActor)
			{
				return startTalkActor;
			}
			if (id == PlayerActor)
			{
				return Module<Player>.Self.actor;
			}
			return Module<ActorMgr>.Self.Get(id);
		}
	}

	/// <summary>
	/// A talk of the "Conv_Talk" table: segments played in order, or by the branches of a choice
	/// line (ConvSegmentBase), until one has no next.
	/// </summary>
	public class ConvTalk
	{
		[DbReader.DbField("ID", ',')]
		public int id;
		[DbReader.DbField("Segments", ',')]
		public int[] segmentIds;

		public List<ConvSegment> segmentList = new List<ConvSegment>();

		static Dictionary<int, ConvTalk> talks = new Dictionary<int, ConvTalk>();

		public static void LoadData()
		{
			talks.Clear();
			foreach (ConvTalk talk in DbReader.Read<ConvTalk>(LocalDb.cur.ReadFullTable("Conv_Talk"), 32))
			{
				talks[talk.id] = talk;
			}
		}

		public static void ClearData()
		{
			talks.Clear();
		}

		public static ConvTalk Create(int id)
		{
			ConvTalk data;
			if (!talks.TryGetValue(id, out data))
			{
				Debug.LogError("ConvTalk not found: " + id);
				return null;
			}
			ConvTalk talk = new ConvTalk { id = id, segmentIds = data.segmentIds };
			foreach (int segId in data.segmentIds)
			{
				talk.segmentList.Add(ConvSegment.Get(segId));
			}
			return talk;
		}

		/// <summary>
		/// Moves seg and segBase to the next line: the segment's next line, else the segment the
		/// picked option leads to (-1 ends the talk), else the talk's next segment. Returns null at
		/// the end.
		/// </summary>
		public ConvTalk GetNextSegment(ref ConvSegment seg, ref ConvSegmentBase segBase, int index)
		{
			int branch = segBase.GetBranch(index);
			if (branch == 0)
			{
				ConvSegmentBase nextBase = seg.NextSegmentBase(segBase);
				if (nextBase != null)
				{
					segBase = nextBase;
					return this;
				}
			}
			ConvSegment nextSeg = null;
			if (branch > 0)
			{
				nextSeg = segmentList.Find(s => s.id == branch);
			}
			else if (branch == 0)
			{
				int next = segmentList.IndexOf(seg) + 1;
				nextSeg = next < segmentList.Count ? segmentList[next] : null;
			}
			if (nextSeg == null)
			{
				return null;
			}
			seg = nextSeg;
			segBase = nextSeg.segmentBaseList[0];
			return this;
		}
	}
}

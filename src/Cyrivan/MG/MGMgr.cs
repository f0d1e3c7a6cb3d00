using System.Collections.Generic;
using System.IO;
using Cyrivan.ActorNs;
using Cyrivan.ArchiveNs;
using Cyrivan.Conversations;
using Cyrivan.FavorSystemNs;
using Cyrivan.ModuleNs;
using Cyrivan.NpcRepositoryNs;

namespace Cyrivan.MG
{
	/// <summary>
	/// Marriage: proposing to a lover (with the ring), the wedding the next morning, and the
	/// villager's state (MGState) saved. One partner at a time.
	/// </summary>
	[ModuleRequire(typeof(FavorManager), typeof(SleepModule))]
	public class MGMgr : ArchivableModule<MGMgr>
	{
		const int Propose_ItemID = 7000017;

		Dictionary<int, MGState> states = new Dictionary<int, MGState>();

		protected override void OnLoad()
		{
			base.OnLoad();
			Module<SleepModule>.Self.PlayerWakeUpBeforeArchiveEvent += OnPlayerWakeUp;
		}

		protected override void OnInit()
		{
			base.OnInit();
			states = new Dictionary<int, MGState>();
		}

		protected override void OnRelease()
		{
			base.OnRelease();
			if (Module<SleepModule>.Self != null)
			{
				Module<SleepModule>.Self.PlayerWakeUpBeforeArchiveEvent -= OnPlayerWakeUp;
			}
		}

		MGState GetState(int npcId)
		{
			MGState state;
			return states.TryGetValue(npcId, out state) ? state : MGState.Single;
		}

		bool HasPartner()
		{
			foreach (MGState state in states.Values)
			{
				if (state != MGState.Single)
				{
					return true;
				}
			}
			return false;
		}

		public bool IsMarriage(int npcId)
		{
			return GetState(npcId) == MGState.Marriage;
		}

		/// <summary>
		/// A spouse always moves in with the player here: nothing in the game's code parts them.
		/// </summary>
		public bool IsSeparated(int npcId)
		{
			return false;
		}

		/// <summary>
		/// The proposal shows for a lover whose tier allows it while the player has no partner.
		/// </summary>
		public bool CanMarriage(int npcId)
		{
			return GetState(npcId) == MGState.Single && FavorRelationshipUtil.CanPropose(npcId);
		}

		public bool CanMarriageEnable(int npcId)
		{
			return !HasPartner();
		}

		/// <summary>
		/// Without the ring the villager says so; with it the ring is given and the proposal is
		/// accepted by DoPropose's chance, the wedding then being the next morning.
		/// </summary>
		public void StartMarriage(int npcId)
		{
			Actor npc = Module<ActorMgr>.Self.Get(npcId);
			if (npc == null)
			{
				return;
			}
			NpcRepository repository = Module<NpcRepository>.Self;
			string talk;
			if (Module<Player>.Self.bag.GetItemCount(Propose_ItemID) <= 0)
			{
				talk = repository.GetTalkProposeLackItem(npcId);
			}
			else
			{
				Module<Player>.Self.bag.RemoveItem(Propose_ItemID, 1, true);
				if (FavorRelationshipUtil.DoPropose(npcId))
				{
					states[npcId] = MGState.Propose;
					talk = repository.GetTalkProposeAccept(npcId);
				}
				else
				{
					talk = repository.GetTalkProposeRefuse(npcId);
				}
			}
			Module<ConversationManager>.Self.AddConversationToCache(DialogUnit.GetDialogOneFromUnitStr(talk), npc, true);
		}

		void OnPlayerWakeUp()
		{
			foreach (int npcId in new List<int>(states.Keys))
			{
				if (states[npcId] == MGState.Propose)
				{
					states[npcId] = MGState.Marriage;
					FavorRelationshipUtil.DoMarriage(npcId);
				}
			}
		}

		protected override void Serialize(BinaryWriter w)
		{
			w.Write(states.Count);
			foreach (KeyValuePair<int, MGState> pair in states)
			{
				w.Write(pair.Key);
				w.Write((int)pair.Value);
			}
		}

		protected override void Deserialize(BinaryReader r)
		{
			states = new Dictionary<int, MGState>();
			int count = r.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				int npcId = r.ReadInt32();
				states[npcId] = (MGState)r.ReadInt32();
			}
		}
	}
}

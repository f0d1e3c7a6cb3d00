/*
 * Loads NPC spawn rows from Npc_resource_table, giving each id a scene, position and rotation,
 * then spawns them and keeps the resulting actor ids, which it saves and restores with the
 * archive. After the player wakes from a loaded archive, each tracked actor that can restart is
 * sent home. A married, not separated NPC goes to a point in the player's home picked by home
 * level. Any other NPC goes to its table scene and position. A hair-edit message sets a behavior
 * flag on every tracked actor. OnLoad creates the list and reads the table, so it must run before
 * any other member is used.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Cyrivan;
using System;
using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;
using Cyrivan.HomeNs;
using Cyrivan.ArchiveNs;
using Cyrivan.ScenarioInfo;
using Cyrivan.ScenarioNs;
using Cyrivan.NpcRepositoryNs;
using Cyrivan.MG;
using Cyrivan.MessageSystem;

namespace Cyrivan
{
	namespace NpcInstanceNs
	{
		/// <summary>
		/// One row of Npc_resource_table. Its id is the same id that NpcRepository.CreateNpc looks
		/// up.
		/// </summary>
		public class NpcInstanceData
		{
			[DbReader.DbFieldAttribute("Id", ',')]
			public int id;
			[DbReader.DbFieldAttribute("Scene_name", ',')]
			public string sceneName;
			[DbReader.DbFieldAttribute("Coordinate", ',')]
			public Vector3 pos;
			[DbReader.DbFieldAttribute("Rotation", ',')]
			public Vector3 rotation;
		}

		[ModuleRequire(typeof(NpcRepository))]
		public class NpcInstanceModule : ArchivableModule<NpcInstanceModule> {

			/// <summary>
			/// Read once in OnLoad and never changed. Every lookup is a linear Find on id, so if
			/// ids repeat, the first row wins.
			/// </summary>
			List<NpcInstanceData> npcInstanceDatas;
			/// <summary>
			/// Filled by CreateInitNpc or replaced by Deserialize. Only this list goes into the
			/// archive; the spawn table is read again from the database on each load.
			/// </summary>
			List<int> mActorIDList;

			protected override void OnLoad ()
			{
				base.OnLoad ();
				mActorIDList = new List<int> (20);
				npcInstanceDatas = DbReader.Read<NpcInstanceData> (LocalDb.cur.ReadFullTable("Npc_resource_table"), 20);
                // Wake-up handling depends on mActorIDList already holding the restored ids, which
                // Deserialize supplies.
                Module<SleepModule>.Self.PlayerWakeUpAfterArchiveEvent += OnPlayerWakeup;
                
				// Ids that ActorMgr no longer knows are skipped. Every other tracked actor gets
				// EditHair set to true.
				MessageManager.Instance.Subscribe ("PlayerEditHairDone", (o) => {
					if (mActorIDList != null && mActorIDList.Count > 0)
					{
						for(int i = 0; i < mActorIDList.Count; i++)
						{
							Actor a = Module<ActorMgr>.Self.Get (mActorIDList[i]);
							if(a != null)
							{
								a.SetBehaviorValue ("EditHair", true);
							}
						}
					}
				});
			}

            void OnPlayerWakeup()
            {
                for (int i = 0; i < mActorIDList.Count; ++i)
                {
                    int itemId = mActorIDList[i];
                    Actor actor = Module<ActorMgr>.Self.Get(itemId);
                    // Actors that fail CanRestart keep their current place.
                    if (actor != null && actor.CanRestart())
                    {
						// 回妻子家
						if (Module<MGMgr>.Self.IsMarriage(itemId) && Module<MGMgr>.Self.IsSeparated(itemId) == false)
						{
							// The home point name depends on HomeLevel. If no PMPoint has that
							// name, the actor is not moved.
							string npcPointName = Module<HomeUpgradeMgr>.Self.GetNpcReturnHomePoint(Module<HomeModule>.Self.HomeLevel);
							PMPoint point = Module<PMInfoMgr>.Self.GetInfo<PMPoint>(npcPointName);
							if (point != null)
								actor.ReturnHome("PlayerHome", point.pos);
						}
						else
						{
							// Without a marriage, the spawn row is the home. An id with no row is
							// left where it is.
							NpcInstanceData data = npcInstanceDatas.Find(ret => { return ret.id == itemId; });
							if (data != null)
							{
								actor.ReturnHome(data.sceneName, data.pos);
							}
						}
                    }
                }
            }

			public string GetNpcInitScenario(int npcInstanceId)
			{
				// Returns null for an unknown id. GetNpcInitPos and GetNpcInitRot return
				// Vector3.zero instead, which looks the same as a real zero value.
				NpcInstanceData data = npcInstanceDatas.Find(item => { if (item.id == npcInstanceId) { return true; } return false; });
				if (data == null)
				{
					return null;
				}
				return data.sceneName;
			}

			public Vector3 GetNpcInitPos(int npcInstanceId)
			{
				NpcInstanceData data = npcInstanceDatas.Find(item => { if (item.id == npcInstanceId) { return true; } return false; });
				if (data == null)
				{
					return Vector3.zero;
				}
				return data.pos;
			}

			public Vector3 GetNpcInitRot(int npcInstanceId)
			{
				NpcInstanceData data = npcInstanceDatas.Find(item => { if (item.id == npcInstanceId) { return true; } return false; });
				if (data == null)
				{
					return Vector3.zero;
				}
				return data.rotation;
			}

			/// <summary>
			/// Spawns every row with a scene name and records its actor id. CreateNpc returns null
			/// for ids missing from NpcRepository, and such rows are skipped. Calling this twice
			/// adds duplicate ids.
			/// </summary>
			public void CreateInitNpc ()
			{
				foreach (NpcInstanceData data in npcInstanceDatas) {
					if (string.IsNullOrEmpty(data.sceneName) == false) {
						CccProfiler.Begin ("create npc");

						Actor actor = Module<NpcRepository>.Self.CreateNpc (
							data.sceneName, data.id, data.pos, data.rotation);
						if (actor != null)
							mActorIDList.Add (actor.id);

						CccProfiler.End ();
					}
				}
			}


			/// <summary>
			/// Calls action for each tracked id, in list order, that passes predicate. A null
			/// predicate lets every id through.
			/// </summary>
			public void Traversal(Action<int> action, Predicate<int> predicate)
			{
				for (int i = 0; i < mActorIDList.Count; i++)
				{
					if (predicate == null || predicate(mActorIDList[i]))
						action(mActorIDList[i]);
				}
			}

			public bool IsNpc(int npcId)
			{
				return mActorIDList.Contains (npcId);
			}

			protected override void Serialize (BinaryWriter w)
			{
				// Archive layout is an Int32 count followed by that many Int32 actor ids.
				// Deserialize reads them back in the same order.
				w.Write (mActorIDList.Count);
				for (int i = 0; i < mActorIDList.Count; i++) {
					int actorId = mActorIDList [i];
					w.Write (actorId);
				}
			}

			protected override void Deserialize (BinaryReader r)
			{
				int num = r.ReadInt32 ();
				// Clearing first means the loaded ids replace the list rather than add to it.
				mActorIDList.Clear ();
				for (int i = 0; i < num; i++) {
					int actorId = r.ReadInt32 ();
					mActorIDList.Add (actorId);
				}
			}
		}

	}
}

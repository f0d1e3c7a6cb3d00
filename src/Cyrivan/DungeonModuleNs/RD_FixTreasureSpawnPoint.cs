/*
 * Spawns a fixed treasure chest. Spawn_Internal looks up the chest conf whose ID equals
 * treasureID, which must exist, and _Spawn_Internal unpacks the model path, drop group and
 * animation flag to create it; the chest is destroyed along with this point.
 */
using UnityEngine;
using Cyrivan.ItemBoxNs;
using Cyrivan.ModuleNs;

namespace Cyrivan.DungeonModuleNs
{
	public class RD_FixTreasureSpawnPoint : SpawnPoint
	{
		public int treasureID;

		protected override GameObject Spawn_Internal (object[] args)
		{
			DungeonChestConfInfo info = Module<DungeonConfCreator>.Self.DungeonChestConfList.Find(m=>m.ID == treasureID);
			return _Spawn_Internal(new object[] { info.Model_Path, info.Drop_Group, info.PlayAnim });
		}

		private GameObject _Spawn_Internal(object[] args)
		{
			string prefabName = args [0].ToString ();
			int id = (int)args [1];
			// Any PlayAnim value above zero turns the animation on.
			bool playAnim = ((int)args[2]) > 0;
			
			ItemBox itemBox = DungeonModuleUtil.CreateTreasure (transform, prefabName, id, playAnim);
			mSpawnedGO = itemBox.gameObject;
			return mSpawnedGO;
		}

		void OnDestroy()
		{
			if(mSpawnedGO != null)
			{
				Destroy(mSpawnedGO);
			}
		}
	}
}

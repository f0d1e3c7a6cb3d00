using Cyrivan.ItemBoxNs;
using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.DungeonModuleNs
{
    /// <summary>
    /// A chest point: Generate creates the chest of treasureID (its model, drop group and opening
    /// animation from the chest table) here.
    /// </summary>
    public class TreasureSpawnPoint : SpawnPoint
    {
        public int treasureID;

        public GameObject Generate()
        {
            DungeonChestConfInfo info = Module<DungeonConfCreator>.Self.DungeonChestConfList.Find(m => m.ID == treasureID);
            if (info == null)
            {
                Debug.LogError("no chest conf " + treasureID + ": " + name);
                return null;
            }
            return Spawn(info.Model_Path, info.Drop_Group, info.PlayAnim);
        }

        /// <summary>
        /// Args: model path, drop group, play-animation flag (above 0 plays).
        /// </summary>
        protected override GameObject Spawn_Internal(params object[] args)
        {
            ItemBox itemBox = DungeonModuleUtil.CreateTreasure(transform, args[0].ToString(), (int)args[1], (int)args[2] > 0);
            if (itemBox == null)
            {
                return null;
            }
            mSpawnedGO = itemBox.gameObject;
            ExecuteCallback(mSpawnedGO);
            return mSpawnedGO;
        }
    }
}

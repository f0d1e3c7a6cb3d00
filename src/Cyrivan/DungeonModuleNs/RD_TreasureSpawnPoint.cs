/*
 * Generates treasure when the scene starts and registers each chest that the base spawn creates
 * with the trial dungeon manager.
 */
using Cyrivan;
using Cyrivan.ModuleNs;
using Cyrivan.ItemBoxNs;
using ItemAsset;
using UnityEngine;

namespace Cyrivan.DungeonModuleNs
{
    public class RD_TreasureSpawnPoint : TreasureSpawnPoint
    {
        /// <summary>
        /// The ContextMenu attribute also lets Start be run from the component's inspector menu.
        /// </summary>
        [ContextMenu("Generate Treasure")]
        void Start()
        {
            Generate();
        }

        protected override GameObject Spawn_Internal(params object[] args)
        {
            GameObject go = base.Spawn_Internal(args);
            // A null result skips registration and is returned as it is.
            if (go != null)
            {
                Module<TrialRandomDungeonManager>.Self.AddTreasureBox(go.GetComponent<ItemBox>());
            }
            return go;
        }
    }
}

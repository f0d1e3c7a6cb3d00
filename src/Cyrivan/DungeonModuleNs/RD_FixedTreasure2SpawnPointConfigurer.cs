/*
 * Places a chest on the spawn points tagged "FixedChest2" when OnSpawn runs. The rule data's
 * normalChest id is looked up in the chest config list to get the model path and drop group. The
 * matching points go through the Random extension before the loop, and every point it yields gets
 * the same chest id. OnDestroy releases nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using Cyrivan;
using Cyrivan.ModuleNs;
using LinqTools;
using Fenbemex.ExMethod.Collection;

namespace Cyrivan.DungeonModuleNs
{
    public class RD_FixedTreasure2SpawnPointConfigurer : MonoBehaviour, IRD_SpawnPointConfigurer
    {
        public void OnDestroy()
        {
        }

        public void OnSpawn(RandomDungeonController controller, TrialRandomDungeonRuleData ruleData, List<SpawnPoint> spawnPointList)
        {
            List<SpawnPoint> typeSpawnPointList = spawnPointList.FindAll(m => m.type == "FixedChest2").Random().ToList();

            for (int i = 0; i < typeSpawnPointList.Count; i++)
            {
                SpawnPoint typeSpawnPoint = typeSpawnPointList[i];

                int id = ruleData.normalChest;

                DungeonChestConfInfo conf = Module<DungeonConfCreator>.Self.DungeonChestConfList.Find(m => m.ID == id);
                typeSpawnPoint.Spawn(conf.Model_Path, conf.Drop_Group, 1);
            }
        }
    }
}

/*
 * Calls Spawn with a single null argument on the points tagged "FixedChest3", after the matching
 * list has gone through the Random extension. What appears at each point is left to the spawn
 * point itself, not to the rule data. OnDestroy does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using Cyrivan;
using LinqTools;
using Fenbemex.ExMethod.Collection;

namespace Cyrivan.DungeonModuleNs
{
    public class RD_FixedTreasure3SpawnPointConfigurer : MonoBehaviour, IRD_SpawnPointConfigurer
    {
        public void OnDestroy()
        {
        }

        public void OnSpawn(RandomDungeonController controller, TrialRandomDungeonRuleData ruleData, List<SpawnPoint> spawnPointList)
        {
            List<SpawnPoint> typeSpawnPointList = spawnPointList.FindAll(m => m.type == "FixedChest3").Random().ToList();

            for (int i = 0; i < typeSpawnPointList.Count; i++)
            {
                SpawnPoint typeSpawnPoint = typeSpawnPointList[i];

                typeSpawnPoint.Spawn(null);
            }
        }
    }
}

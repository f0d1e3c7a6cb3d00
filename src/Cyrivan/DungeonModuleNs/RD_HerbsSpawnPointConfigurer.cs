/*
 * Implements the spawn-point configurer interface with an empty OnSpawn and an empty OnDestroy, so
 * this class places nothing at any point.
 */
using System.Collections.Generic;
using UnityEngine;
using Cyrivan;

namespace Cyrivan.DungeonModuleNs
{
    public class RD_HerbsSpawnPointConfigurer : MonoBehaviour, IRD_SpawnPointConfigurer
    {
        public void OnDestroy()
        {
        }

        public void OnSpawn(RandomDungeonController controller, TrialRandomDungeonRuleData ruleData, List<SpawnPoint> spawnPointList)
        {
        }
    }
}

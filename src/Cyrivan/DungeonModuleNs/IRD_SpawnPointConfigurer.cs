/*
 * Hook that receives the dungeon controller, rule data and spawn point list when spawning, and is
 * torn down through OnDestroy.
 */
using System.Collections.Generic;

namespace Cyrivan.DungeonModuleNs
{
    public interface IRD_SpawnPointConfigurer
    {
        void OnSpawn(RandomDungeonController controller, TrialRandomDungeonRuleData ruleData, List<SpawnPoint> spawnPointList);
        void OnDestroy();
    }
}

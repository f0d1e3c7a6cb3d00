/*
 * Implements IRD_SpawnPointConfigurer with empty OnSpawn and OnDestroy bodies, so it places
 * nothing. It only exposes chestCurve, which carries AnimationCurveLimit(0, 1, 0, 1).
 */
using UnityEngine;
using System.Collections.Generic;
using Fenbemex;
using Cyrivan;

namespace Cyrivan.DungeonModuleNs
{
    public class RD_TreasureSpawnPointConfigurer : MonoBehaviour, IRD_SpawnPointConfigurer
    {
        [AnimationCurveLimit(0, 1, 0, 1)]
        public AnimationCurve chestCurve = new AnimationCurve();

        #region impl IRD_SpawnPointConfigurer

        public void OnDestroy()
        {
        }

        public void OnSpawn(RandomDungeonController controller, TrialRandomDungeonRuleData ruleData, List<SpawnPoint> spawnPointList)
        {
        }

        #endregion
    }
}

/*
 * Fills every spawn point tagged "UltimateBOSS" with a monster from the rule data's boss pool when
 * OnSpawn runs. Each pick is looked up in the shared monster config list, spawned at the point,
 * registered with the trial dungeon manager and subscribed to its kill callback. The created
 * actors are kept so that OnDestroy can tear them down.
 */
using System.Collections.Generic;
using UnityEngine;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;
using Fenbemex.ExMethod.Collection;

namespace Cyrivan.DungeonModuleNs
{
    public class RD_BossEnemySpawnPointConfigurer : MonoBehaviour, IRD_SpawnPointConfigurer
    {
        /// <summary>
        /// Holds every actor this configurer spawned, so that OnDestroy can walk it.
        /// </summary>
        List<Actor> mCreatedActorList = new List<Actor>();

        public void OnDestroy()
        {
            foreach (Actor actor in mCreatedActorList)
            {
                // Entries that compare equal to null, such as actors already destroyed, are
                // skipped rather than handed to ActorMgr.
                if (actor == null)
                {
                    continue;
                }
                ActorMgr.Instance.Destroy(actor);
            }
        }

        public void OnSpawn(RandomDungeonController controller, TrialRandomDungeonRuleData ruleData, List<SpawnPoint> spawnPointList)
        {
            List<SpawnPoint> typeSpawnPointList = spawnPointList.FindAll(m => m.type == "UltimateBOSS");
            for (int i = 0; i < typeSpawnPointList.Count; i++)
            {
                SpawnPoint typeSpawnPoint = typeSpawnPointList[i];

                // One id is drawn for each point, so three tagged points make three draws.
                int id = ruleData.PickOneBossMonster();
                TrialDungeonMonsterConfInfo conf = Module<DungeonConfCreator>.Self.RandomDungeonMonsterConfList.Find(m => m.ID == id);
                if (conf == null)
                {
                    Debug.LogError(string.Format("monster {0} not existed!", id));
                    // A missing config ends the whole call, so the remaining points stay empty
                    // while monsters already spawned stay in place.
                    return;
                }

                GameObject obj = typeSpawnPoint.Spawn(conf.ActorID, conf.Faction);
                // A failed spawn leaves only this point empty and the loop goes on.
                if (obj != null)
                {
                    Actor actor = obj.GetComponent<Actor>();
                    mCreatedActorList.Add(actor);
                    Module<TrialRandomDungeonManager>.Self.AddMonster(actor, conf);
                    actor.killEvent += Module<TrialRandomDungeonManager>.Self.MonsterBeKilledCBMethod;
                }
            }
        }
    }
}

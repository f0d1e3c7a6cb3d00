/*
 * Fills each spawn point tagged "SpecialEnemy2" with a monster from the rule data's normal pool.
 * It spawns through RD_SpecialActor2SpawnPoint, so each monster waits with its AI off until the
 * player's intro trigger fires. Spawned actors are registered with the trial dungeon manager,
 * subscribed to its kill callback and kept for OnDestroy to destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;
using Fenbemex.ExMethod.Collection;

namespace Cyrivan.DungeonModuleNs
{
    public class RD_SpecialEnemy2SpawnPointConfigurer : MonoBehaviour, IRD_SpawnPointConfigurer
    {
        List<Actor> mCreatedActorList = new List<Actor>();

        public void OnDestroy()
        {
            foreach (Actor actor in mCreatedActorList)
            {
                // Entries that compare equal to null, such as actors already destroyed, are
                // skipped.
                if (actor == null)
                {
                    continue;
                }
                ActorMgr.Instance.Destroy(actor);
            }
        }

        public void OnSpawn(RandomDungeonController controller, TrialRandomDungeonRuleData ruleData, List<SpawnPoint> spawnPointList)
        {
            List<SpawnPoint> typeSpawnPointList = spawnPointList.FindAll(m => m.type == "SpecialEnemy2");
            for (int i = 0; i < typeSpawnPointList.Count; i++)
            {
                // The point is used as an RD_SpecialActor2SpawnPoint, whose Spawn_Internal reads
                // the ActorID and Faction passed below as args[0] and args[1].
                RD_SpecialActor2SpawnPoint typeSpawnPoint = typeSpawnPointList[i] as RD_SpecialActor2SpawnPoint;
                int monsterId;
          
                monsterId = ruleData.PickOneNormalMonster();
                TrialDungeonMonsterConfInfo conf = Module<DungeonConfCreator>.Self.RandomDungeonMonsterConfList.Find(m => m.ID == monsterId);
                if (conf == null)
                {
                    Debug.LogError(string.Format("monster {0} not existed!", monsterId));
                    // A missing config stops the loop, so the later points stay empty.
                    return;
                }

                GameObject obj = typeSpawnPoint.Spawn(conf.ActorID, conf.Faction);
                if (obj != null)
                {
                    Actor actor = obj.GetComponent<Actor>();
                    mCreatedActorList.Add(actor);
                    Module<TrialRandomDungeonManager>.Self.AddMonster(actor, conf);

                    // The actor also carries the spawn point's own kill handler, so a kill runs
                    // this callback and also the point's OnKilledMonster report.
                    actor.killEvent += Module<TrialRandomDungeonManager>.Self.MonsterBeKilledCBMethod;
                }
            }
        }
    }
}

/*
 * Spawns the special enemies of a random dungeon floor and owns them until this component is
 * destroyed. OnSpawn takes the spawn points typed "SpecialEnemy" and picks each point's monster ID
 * for the manager's current difficulty. It then looks up that monster's config, spawns the actor,
 * and registers the actor and its kill callback with the manager. OnDestroy destroys every actor
 * it recorded.
 */
using UnityEngine;
using System.Collections.Generic;
using Cyrivan;

namespace Cyrivan.DungeonModuleNs
{
    public class RD_SpecialEnemySpawnPointConfigurer : MonoBehaviour, IRD_SpawnPointConfigurer
    {
        List<ActorNs.Actor> mCreatedActorList = new List<ActorNs.Actor>();

        #region impl IRD_SpawnPointConfigurer

        public void OnDestroy()
        {
            foreach (var actor in mCreatedActorList)
            {
                // Under Unity's rules, actors that are already destroyed compare equal to null and
                // are skipped.
                if (actor == null)
                    continue;

                ActorNs.ActorMgr.Instance.Destroy(actor);
            }
        }

        public void OnSpawn(RandomDungeonController controller, TrialRandomDungeonRuleData ruleData, List<SpawnPoint> spawnPointList)
        {
            List<SpawnPoint> normalBoss = spawnPointList.FindAll(m => m.type == "SpecialEnemy");

            for (int i = 0; i < normalBoss.Count; i++)
            {
                // Each SpecialEnemy point is expected to be an RD_SpecialActorSpawnPoint.
                RD_SpecialActorSpawnPoint spawnPoint = normalBoss[i] as RD_SpecialActorSpawnPoint;
                int monsterId = spawnPoint.GetMonsterId(Cyrivan.ModuleNs.Module<TrialRandomDungeonManager>.Self.CurDifficulty);
                TrialDungeonMonsterConfInfo monsterConfInfo = Cyrivan.ModuleNs.Module<DungeonConfCreator>.Self.RandomDungeonMonsterConfList.Find(m => m.ID == monsterId);

                if (monsterConfInfo == null)
                {
                    Debug.LogError(string.Format("monster {0} not existed!", monsterId));
                    // A missing config skips only this point; the other points still spawn.
                    continue;
                }

                GameObject actorObj = spawnPoint.Spawn(monsterConfInfo.ActorID, monsterConfInfo.Faction);

                if (actorObj != null)
                {
                    ActorNs.Actor actor = actorObj.GetComponent<ActorNs.Actor>();
                    mCreatedActorList.Add(actor);
                    Cyrivan.ModuleNs.Module<TrialRandomDungeonManager>.Self.AddMonster(actor, monsterConfInfo);
                    actor.killEvent += Cyrivan.ModuleNs.Module<TrialRandomDungeonManager>.Self.MonsterBeKilledCBMethod;
                }
            }
        }

        #endregion
    }
}

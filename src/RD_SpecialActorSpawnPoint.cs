/*
 * Spawns a special monster from an actor id and a faction passed as the first two spawn arguments.
 * GetMonsterId chooses an id for a given level from the entries in monsterData. Non-boss monsters
 * are added to the indicator manager when they spawn and removed when they are killed. Every kill
 * is reported to the trial dungeon manager, and the body is destroyed after the actor's
 * deadDestroyTime.
 */
using System;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;
using Cyrivan.IndicatorNs;
using Cyrivan.DungeonModuleNs;
using Ccc;
using ItemAsset.PackageHelper;
using System.Collections.Generic;
using ItemAsset;
using UnityEngine;

public class RD_SpecialActorSpawnPoint : SpawnPoint
{
    /// <summary>
    /// Each entry has the form "level,actorId", with level "-1" as the fallback, for example
    /// "2,3005" or "-1,3001".
    /// </summary>
    public List<string> monsterData;

    public bool firstShow = true;

    public int GetMonsterId(int level)
    {
        int actorId = -1;
        // Every entry is scanned, so when several share a level the last one wins. The level is
        // compared as text, so an entry written "02" never matches level 2.
        foreach (string element in monsterData)
        {
            string[] pair = element.Split(',');
            if (pair[0] == level.ToString())
            {
                actorId = int.Parse(pair[1]);
            }
        }
        // With no entry for the level, the last "-1" entry is used, and with neither the result is
        // -1. For ["1,2001","-1,2005"], level 1 gives 2001 and level 3 gives 2005. int.Parse
        // throws if a matched entry's id is not an integer.
        if (actorId == -1)
        {
            foreach (string element in monsterData)
            {
                string[] pair = element.Split(',');
                if (pair[0] == "-1")
                {
                    actorId = int.Parse(pair[1]);
                }
            }
        }

        return actorId;
    }

    protected override GameObject Spawn_Internal(params object[] args)
    {
        int actorId = (int)args[0];
        int faction = (int)args[1];

        int newActorId = Module<Story>.Self.FetchActorId();
        Actor actor = ActorMgr.Instance.CreateActor(newActorId, actorId, Module<ScenarioModule>.Self.CurScenarioNameForGeneration, false);
		// A null actor is logged with the point's name and root, and nothing is spawned.
		if(actor == null){
            Debug.LogError("找不到特殊怪物！请检查所填ID " + " id: " + actorId + " name: " + gameObject.name + " root: " + transform.root);
            return null;
        }
        actor.isMonster = true;
        actor.factionId = faction;
        // Only non-boss monsters get an indicator, and the kill handler relies on the same isBoss
        // test.
        if (!actor.isBoss)
        {
            Module<IndicatorMgr>.Self.Add(actor);
        }

        actor.transform.position = transform.position;
        actor.transform.rotation = transform.rotation;
        actor.transform.localScale = Vector3.one;
        actor.killEvent += EnemyBeKilledCBMethod;

        // Here firstShow only starts the motor's FirstShow; the AI is not touched.
        if (actor.gameObject != null && firstShow)
        {
            ActorMotor motor = actor.gameObject.GetComponent<ActorMotor>();
            motor.FirstShow();
        }

        ExecuteCallback(actor.gameObject);

        return actor.gameObject;
    }

    void EnemyBeKilledCBMethod(KillEventArg arg)
    {
        // Bosses were never added to the indicator manager, so only non-bosses are removed from
        // it.
        if (!arg.actor.isBoss)
        {
            Module<IndicatorMgr>.Self.Remove(arg.actor);
        }

        Module<TrialRandomDungeonManager>.Self.OnKilledMonster(arg.actor);

        TaskRunner.Instance.RunTask(() =>
        {
            ActorMgr.Instance.Destroy(arg.actor);
        }, arg.actor.deadDestroyTime);
    }
}

/*
 * Spawns a monster at this point when the component is enabled or when Force Spawn is chosen. Each
 * creation is deferred through a queue shared by every instance, so spawns requested together are
 * spread 0.2 seconds apart. The deferred action resolves the id against the monster config list
 * and creates the actor with this point's transform. It then plays the intro effect with the AI
 * off, registers the actor with the trial dungeon manager, and turns the AI back on after
 * firstShowDuration. Kills are reported to the manager, and the body is destroyed after
 * deadDestroyTime.
 */
using System;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;
using Cyrivan.DungeonModuleNs;
using Ccc;
using ItemAsset.PackageHelper;
using System.Collections.Generic;
using LinqTools;
using ItemAsset;
using UnityEngine;
using Fenbemex.ExMethod.Common;

public class RD_SpecialActor3SpawnPoint : SpawnPoint
{
    private static float mAttenuation;
    /// <summary>
    /// This field is static, so all instances share one list of pending spawns; code reaches it
    /// through SpawnActionQueue, which creates it on first use.
    /// </summary>
    private static List<Action> mSpawnActionQueue;		//队列
    public int monsterID;
    public int effectID;


    public bool firstShow = true;
    public float firstShowDuration = 3f;
    /// <summary>
    /// When false, enabling the component spawns nothing, though ForceSpawn still can.
    /// </summary>
    public bool onEnableTrigger = true;

    private GameObject mSpawnedObj;

    private Action mAsyncSpawnAction;

    static List<Action> SpawnActionQueue
    {
        get
        {
            if (mSpawnActionQueue == null)
            {
                mSpawnActionQueue = new List<Action>();
            }
            return mSpawnActionQueue;
        }
    }

    protected virtual void Awake()
    {
    }

    void OnEnable()
    {
        if (!onEnableTrigger)
        {
            return;
        }
        // This runs on every enable, and Spawn_Internal ignores the call once mSpawnedGO is set.
        Spawn(monsterID);				//摆上怪物
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }

    //将怪物出生设置为时间队列，将指令传入队列，通过OnEnable方法进行触发生成
    protected override GameObject Spawn_Internal(params object[] args)
    {
        // Once a monster exists for this point, further calls queue nothing and return null.
        if (mSpawnedGO != null)
        {
            return null;
        }

        mAsyncSpawnAction = () =>
        {
            // Unity's overloaded equality treats a destroyed component as null, so an action
            // queued for a point destroyed before it ran does nothing.
            if (this == null)
            {
                return;
            }

            int actorId = (int)args[0];
            TrialDungeonMonsterConfInfo monsterConfInfo;//configured at DungeonConfCreator.cs
            monsterConfInfo = Module<DungeonConfCreator>.Self.RandomDungeonMonsterConfList.Find(m => m.ID == actorId);
            // An id found in the config list maps to that entry's ActorID and faction. Otherwise
            // the id itself is used as the template and the faction is left untouched. For
            // example, 1001 with no config entry creates template 1001.
            int monsterId = monsterConfInfo == null ? actorId : monsterConfInfo.ActorID;

            int newActorId = Module<Story>.Self.FetchActorId();
            Actor actor;
            // A throwing CreateActor and a null result are both logged with the point's hierarchy
            // path, and both leave mSpawnedGO unset, so a later Spawn can try again.
            try
            {
                actor = ActorMgr.Instance.CreateActor(newActorId, monsterId, Module<ScenarioModule>.Self.CurScenarioNameForGeneration, false);
            }
            catch
            {
                Debug.LogError("not exist actor: id=" + newActorId + ", monsterID=" + monsterId + " path: " + transform.GetFullPath());
                return;
            }

            if (actor == null)
            {
                Debug.LogError("not exist actor: id=" + newActorId + ", monsterID=" + monsterId + " path: " + transform.GetFullPath());
                return;
            }

            mSpawnedGO = actor.gameObject;
            actor.isMonster = true;
            if (monsterConfInfo != null)
            {
                actor.factionId = monsterConfInfo.Faction;
            }
            actor.transform.position = transform.position;
            actor.transform.rotation = transform.rotation;
            // The actor takes this point's scale as well as its position and rotation.
            actor.transform.localScale = transform.localScale;
            actor.killEvent += EnemyBeKilledCBMethod;
            mSpawnedObj = actor.gameObject;

            ExecuteCallback(actor.gameObject);

            ActorMotor motor = mSpawnedObj.gameObject.GetComponent<ActorMotor>();
            GameObject effectGO = actor.PlayEffect(effectID, 0f);
            // The AI is turned off here whatever firstShow says, and it comes back on after
            // firstShowDuration, when the effect is destroyed.
            actor.SetAiActive(false);
            motor.FirstShow();

            //将生成的怪物添加到RandomDungeon管理中
            Module<TrialRandomDungeonManager>.Self.AddMonster(actor, null);

            TaskRunner.Instance.RunTask(() =>		//特效播放完毕，且摧毁effect并开启AI
            {
                if (actor != null)
                {
                    actor.SetAiActive(true);
                    UnityEngine.Object.Destroy(effectGO);
                }
            }, firstShowDuration);
        };
        SpawnActionQueue.Add(mAsyncSpawnAction);

        // The delay depends on the queue length at the time of adding, and each task runs
        // whichever action is last in the queue when it fires. For example, three calls in one
        // frame queue A, B and C with tasks at 0.2, 0.4 and 0.6 seconds, and these run C, then B,
        // then A.
        TaskRunner.Instance.RunTask(() =>		//0.2s延迟执行队列最后一个
        {
            if (SpawnActionQueue.Count > 0)
            {
                Action action = SpawnActionQueue.Last();
                action();
                SpawnActionQueue.Remove(action);
            }
        }, 0.2f * SpawnActionQueue.Count);

        // The queued action creates the monster later, so this returns mSpawnedGO as it stands
        // before that action has run.
        return mSpawnedGO;
    }

    void EnemyBeKilledCBMethod(KillEventArg arg)
    {
        Module<TrialRandomDungeonManager>.Self.OnKilledMonster(arg.actor);

        TaskRunner.Instance.RunTask(() =>
        {
            ActorMgr.Instance.Destroy(arg.actor);
        }, arg.actor.deadDestroyTime);
    }

    [ContextMenu("Force Spawn")]
    protected void ForceSpawn()
    {
        Spawn(monsterID);
    }
}

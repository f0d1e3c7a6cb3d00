/*
 * Places a monster at this point with its AI off and, once the player enters a trigger box around
 * the point, plays an intro. The intro plays the configured effect on the monster and calls the
 * motor's FirstShow. After firstShowDuration it turns the AI on and removes the effect.
 * Spawn_Internal and OnTriggerEnter each confirm one slot of an async confirm tool built in Awake,
 * and that tool's completion callback runs the intro. Kills are reported to the trial dungeon
 * manager, and the body is destroyed after the actor's deadDestroyTime.
 */
using System;
using Cyrivan;
using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;
using Cyrivan.ScenarioNs;
using Cyrivan.DungeonModuleNs;
using Ccc;
using ItemAsset.PackageHelper;
using ItemAsset;
using UnityEngine;
using Fenbemex.ExMethod.Common;

///大概的处理方法是将怪物摆好并关闭AI,角色进入到触发范围时,用effectID进行特效播放,
/// 然后从怪物上获取motor.进行播放
/// 最后effect的周期是firstShowDuration
public class RD_SpecialActor2SpawnPoint : SpawnPoint
{
    public int monsterID;
    /// <summary>
    /// The effect played on the monster when the intro starts; the object it returns is destroyed
    /// after firstShowDuration.
    /// </summary>
    public int effectID;
    private Fenbemex.AsyncConfirmTool mAsyncConfirmTool;  //异步确认工具   
    private GameObject mSpawnedObj;  //生成的怪物对象

    /// <summary>
    /// When true, the monster waits with its AI off for the player. When false, Spawn_Internal
    /// turns the AI on at once and the completion callback does nothing.
    /// </summary>
    public bool firstShow = true;
    /// <summary>
    /// 怪物原地不动时间
    /// </summary>
    public float firstShowDuration = 3f;
    /// <summary>
    /// 触发范围
    /// </summary>
    public Bounds firstShowBounds = new Bounds(new Vector3(0.0f, 0.0f, 0.0f), new Vector3(40.0f, 40.0f, 40.0f));


    protected virtual void Awake()
    {
        // If a BoxCollider already exists, it is reused as the trigger box.
        BoxCollider box = gameObject.GetComponent<BoxCollider>();
        if (box == null)
        {
            box = gameObject.AddComponent<BoxCollider>();//生成碰撞体
        }
        // Collider values are in local space, so the default bounds give a 40-unit cube centred on
        // the point, reaching 20 units out on each side.
        box.center = firstShowBounds.center;
        box.size = firstShowBounds.size;
        box.isTrigger = true;

        mAsyncConfirmTool = new Fenbemex.AsyncConfirmTool();
        // Slot 0 is confirmed by Spawn_Internal and slot 1 by OnTriggerEnter.
        mAsyncConfirmTool.AddToConfirmTool(0);
        mAsyncConfirmTool.AddToConfirmTool(1);

        mAsyncConfirmTool.OnAsyncConfirmCompleteCB = () =>
                {
            // This check comes first because mSpawnedObj is only assigned when firstShow is true.
            if (!firstShow)
            {
                return;
            }
            Actor actor = mSpawnedObj.gameObject.GetComponent<Actor>();
            GameObject effectGO = actor.PlayEffect(effectID, 0f);
            ActorMotor motor = mSpawnedObj.gameObject.GetComponent<ActorMotor>();
            if (motor != null)
            {
                motor.FirstShow();
            }

            TaskRunner.Instance.RunTask(() =>		//等到特效播放完成后移除effect并开启AI
                {
                if (actor != null)
                {
                    actor.SetAiActive(true);
                    UnityEngine.Object.Destroy(effectGO);
                }
            }, firstShowDuration);

            // Disabling the trigger stops later entries from calling OnTriggerEnter again.
            box.enabled = false;		//禁用碰撞体
        };
    }

    void OnDestroy()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        // Only the player's own actor counts; every other collider, monsters included, is ignored.
        if (other.gameObject != Module<Player>.Self.actor.gameObject)
        {
            return;
        }
        mAsyncConfirmTool.ChangeConfirmState(1, true, true);
    }

    /// <summary>
    /// 通过monsterID生成怪物
    /// </summary>
    protected override GameObject Spawn_Internal(params object[] args)
    {

        // args[0] and args[1] must be boxed ints; any other boxed type throws
        // InvalidCastException.
        int actorId = (int)args[0];//怪物配置表对应的ID
        int faction = (int)args[1];//怪物阵营

        // A fresh runtime id comes from the story module, while actorId selects the template.
        int newActorId = Module<Story>.Self.FetchActorId();
        Actor actor = ActorMgr.Instance.CreateActor(newActorId, actorId, Module<ScenarioModule>.Self.CurScenarioNameForGeneration, false);

        actor.isMonster = true;
        actor.factionId = faction;
        actor.transform.position = transform.position;
        actor.transform.rotation = transform.rotation;
        actor.transform.localScale = Vector3.one;
        actor.killEvent += EnemyBeKilledCBMethod;

        if (actor.gameObject != null && firstShow)
        {
            // This is stored before slot 0 is confirmed, because the completion callback reads it.
            mSpawnedObj = actor.gameObject;
        }

        ExecuteCallback(actor.gameObject);

        mAsyncConfirmTool.ChangeConfirmState(0, true, true); //怪物生成成功后进行确认


        // With firstShow true, the AI stays off until the delayed task in the completion callback
        // turns it on.
        actor.SetAiActive(!firstShow);//默认不开启AI，只有当特效播放完成的时候才开启AI

        return actor.gameObject;
    }

    void EnemyBeKilledCBMethod(KillEventArg arg)
    {
        // The manager is told at once, and the body is removed only after the actor's
        // deadDestroyTime.
        Module<TrialRandomDungeonManager>.Self.OnKilledMonster(arg.actor);

        TaskRunner.Instance.RunTask(() =>
                {
            ActorMgr.Instance.Destroy(arg.actor);
        }, arg.actor.deadDestroyTime);
    }
}

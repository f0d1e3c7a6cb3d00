/*
 * Watches monsters that enter its trigger collider and fires once all of them are dead or
 * destroyed. A coroutine started in Start waits until the first monster enters. After that, every
 * checkInterval seconds, it counts the listed actors that are still alive and calls OnTrigger when
 * none remain. It keeps checking afterwards, so OnTrigger is called again at each later check
 * while the count stays at zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Cyrivan.ActorNs;
using Cyrivan.ModuleNs;

namespace Cyrivan.GearSystem
{
    [Help(help = "玩家进入则关门，直到所有怪物死亡")]
    public class KillAllMonsterTrigger : ConditionTrigger
    {
        private Collider trigger;
        //已刷新标志
        bool isInit;
        List<Actor> actorList=new List<Actor>();

        public float checkInterval = 1f;

        protected override void Awake()
        {
            base.Awake();

            trigger = GetComponent<Collider>();
            trigger.isTrigger = true;
        }

        protected override void Start()
        {
            base.Start();
            StartCoroutine(Check());
        }

        public void OnTriggerEnter(Collider other)
        {
            Actor actor = other.GetComponent<Actor>();

            if (!actor) return;

            // Non-monster actors are neither listed nor able to start the checking.
            if (!actor.isMonster) return;

            // The first monster to enter releases the waiting loop in Check.
            isInit = true;

            if (!actorList.Contains(actor))
                actorList.Add(actor);
        }

        IEnumerator Check()
        {
            while(!isInit)
            {
                yield return null;
            }
            while(true)
            {
                yield return new WaitForSeconds(checkInterval);
                // Remove drops at most one null entry per pass.
                actorList.Remove(null);
                int aliveSum = actorList.Count;
                for (int i = 0; i < actorList.Count; i++)
                {
                    if (!actorList[i].alive)
                    {
                        aliveSum--;
                    }
                }
                // Example: three listed monsters with one alive give aliveSum 3 - 2 = 1, so
                // nothing fires; once all three are dead the sum reaches 0.
                if (aliveSum <= 0)
                {
                    OnTrigger();
                }
            }
        }
    }
}

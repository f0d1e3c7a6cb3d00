using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.GearSystem
{
    /// <summary>
    /// Base of the level-design triggers: a subclass calls OnTrigger when its condition is met; after
    /// delayTriggerTime every executor in executorList runs, then OnStopTrigger closes the round.
    /// Triggers sharing a groupID mark the group as triggered when a round completes.
    /// </summary>
    public abstract class Trigger : MonoBehaviour
    {
        public List<Executor> executorList = new List<Executor>();

        /// <summary>
        /// 0 is no group.
        /// </summary>
        public int groupID;

        public float delayTriggerTime;

        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual bool CanTrigger()
        {
            return true;
        }

        protected void OnTrigger()
        {
            if (!CanTrigger())
            {
                return;
            }
            // A destroyed or inactive object runs no coroutine, so a round without delay (or from
            // OnDestroy) completes at once.
            if (delayTriggerTime > 0 && isActiveAndEnabled)
            {
                StartCoroutine(DelayTrigger());
            }
            else
            {
                Execute();
            }
        }

        IEnumerator DelayTrigger()
        {
            yield return new WaitForSeconds(delayTriggerTime);
            Execute();
        }

        void Execute()
        {
            for (int i = 0; i < executorList.Count; i++)
            {
                if (executorList[i] != null)
                {
                    executorList[i].Execute();
                }
            }
            OnStopTrigger();
            if (groupID != 0)
            {
                Singleton<GearSystem>.Instance.SetGroupTriggered(groupID);
            }
        }

        protected virtual void OnStopTrigger()
        {
        }
    }
}

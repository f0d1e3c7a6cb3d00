/*
 * Animator state behaviour that opens a hit window. On entering the state it caches the
 * BoxCollider on the transform GetChild finds for colliderBoneName. On each update it enables that
 * collider only while the state's normalized time lies within [startTime, endTime], and it
 * disables the collider on exit.
 */
using UnityEngine;

namespace Cyrivan.NminiGamesNs
{
    public class TriggerCtr : StateMachineBehaviour
    {

      public float startTime;
      public float endTime;
      public string colliderBoneName;


        private BoxCollider collider;
       
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            Transform tran = GameUtilsNs.Utils.GetChild(animator.transform, colliderBoneName);
            if (tran == null)
            {
                Debug.LogError("找不到" + colliderBoneName);
                return;
            }
            collider = tran.GetComponent<BoxCollider>();
            
           
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
           
            if (collider == null)
            {
                Debug.LogError("找不到   "+ colliderBoneName+ "   BoxCollider");
                return;
            }
           
            // normalizedTime keeps growing on looping states. With 0.3 and 0.6, the collider is on
            // from 30% to 60% of the first loop and stays off at 1.3.
            if (stateInfo.normalizedTime >= startTime && stateInfo.normalizedTime <= endTime)
            {

                collider.enabled = true;

            }
            else
            {
                collider.enabled = false;
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (collider != null)
            {
                collider.enabled = false;
            }
        }

      
    }
}

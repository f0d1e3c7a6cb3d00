using RootMotion.FinalIK;
using UnityEngine;

namespace Cyrivan.ActorNs
{
    /// <summary>
    /// The body's recoil from a hit, through the full-body IK: the hands are pushed along the
    /// hit's direction by its weight, and come back over recoverTime.
    /// </summary>
    public class FinalIKBeAttackFX : MonoBehaviour
    {
        [SerializeField]
        private FullBodyBipedIK ik;

        [SerializeField]
        private float strength = 0.3f;

        [SerializeField]
        private float recoverTime = 0.3f;

        private Vector3 offset;
        private float left;

        public void Hit(Transform bone, Vector3 dir, float weight)
        {
            offset = dir.normalized * strength * weight;
            left = recoverTime;
        }

        private void LateUpdate()
        {
            if (ik == null || left <= 0f)
            {
                return;
            }
            left = Mathf.Max(0f, left - Time.deltaTime);
            Vector3 current = offset * (recoverTime > 0f ? left / recoverTime : 0f);
            ik.solver.leftHandEffector.positionOffset = current;
            ik.solver.rightHandEffector.positionOffset = current;
        }
    }
}

/*
 * Adds bonusTime to the trial dungeon manager's time when this object's BucketItemTarget raises
 * BeDestroyed. Nothing is hooked if the same object has no BucketItemTarget.
 */
using UnityEngine;
using Cyrivan.ModuleNs;

namespace Cyrivan.DungeonModuleNs
{
    public class BonusTimeItem : MonoBehaviour
    {

        public float bonusTime = 10f;

        void Awake()
        {
        }

        // Use this for initialization
        void Start()
        {
            BucketItemTarget target = gameObject.GetComponent<BucketItemTarget>();
            if (target != null)
            {
                target.BeDestroyed += BeDestroyed;
            }
        }

        public void BeDestroyed()
        {
            Module<TrialRandomDungeonManager>.Self.AddBonusTime(bonusTime);
        }
    }
}

// Stand-in for Behavior Designer's BehaviorManager (BehaviorDesigner.Runtime): the scene's tree
// runner, reachable through instance once it is awake.
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public class BehaviorManager : MonoBehaviour
    {
        public static BehaviorManager instance;

        void Awake()
        {
            instance = this;
        }

        public void DestroyBehavior(BehaviorTree behavior)
        {
            behavior.DisableBehavior();
        }
    }
}

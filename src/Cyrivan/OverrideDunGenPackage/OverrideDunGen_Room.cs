using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan.OverrideDunGenPackage
{
    /// <summary>
    /// A room prefab the generator chains: its doors, its bounds (relative to its position, turned
    /// with the room), and where it ended up in the chain.
    /// </summary>
    public class OverrideDunGen_Room : MonoBehaviour
    {
        public Bounds bounds;

        [HideInInspector]
        public bool isMainPath;
        [HideInInspector]
        public int depth;
        [HideInInspector]
        public OverrideDunGen_Room parent;

        private OverrideDunGen_Door[] mDoorArr;
        private Dictionary<GameObject, bool> mTriggerActive;

        public OverrideDunGen_Door[] doorArr
        {
            get
            {
                if (mDoorArr == null)
                {
                    mDoorArr = GetComponentsInChildren<OverrideDunGen_Door>(true);
                }
                return mDoorArr;
            }
        }

        public Bounds WorldBounds
        {
            get { return new Bounds(transform.position + bounds.center, bounds.size); }
        }

        void Awake()
        {
            // The gear triggers' first state, so a revert can bring back those that fired.
            mTriggerActive = new Dictionary<GameObject, bool>();
            foreach (GearSystem.Trigger trigger in GetComponentsInChildren<GearSystem.Trigger>(true))
            {
                mTriggerActive[trigger.gameObject] = trigger.gameObject.activeSelf;
            }
        }

        /// <summary>
        /// Puts the room's gear triggers back as they were when the room was created.
        /// </summary>
        public void RevertTrigger()
        {
            foreach (KeyValuePair<GameObject, bool> pair in mTriggerActive)
            {
                if (pair.Key != null)
                {
                    pair.Key.SetActive(pair.Value);
                }
            }
        }
    }
}

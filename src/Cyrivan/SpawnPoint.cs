using System;
using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// A point in a scene that creates something (a monster, a chest, drops) when asked. The
    /// arguments depend on the kind of point; each subclass reads them in Spawn_Internal.
    /// </summary>
    public abstract class SpawnPoint : MonoBehaviour
    {
        /// <summary>
        /// Which configurer fills this point ("NormalEnemy", "UltimateBOSS", "FixedChest", "Player",
        /// ...).
        /// </summary>
        public string type;

        /// <summary>
        /// Raised with each object the point creates.
        /// </summary>
        public event Action<GameObject> SpawnedEvent;

        protected GameObject mSpawnedGO;

        public GameObject Spawn(params object[] args)
        {
            return Spawn_Internal(args);
        }

        protected abstract GameObject Spawn_Internal(params object[] args);

        protected void ExecuteCallback(GameObject go)
        {
            if (SpawnedEvent != null)
            {
                SpawnedEvent(go);
            }
        }
    }
}

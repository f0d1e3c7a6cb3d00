/*
 * Abstract base for group spawners: it holds the spawn groups and offers Init and Spawn as
 * overridable no-ops.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cyrivan
{
    public abstract class GroupSpawner : MonoBehaviour
    {
        public List<GroupSpawnPoint> spawnData;

        public virtual void Init()
        {
        }

        public virtual void Spawn()
        {
        }
    }
}

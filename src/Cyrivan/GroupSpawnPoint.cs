using System.Collections.Generic;

namespace Cyrivan
{
    /// <summary>
    /// One wave of a GroupSpawner: the points that spawn together.
    /// </summary>
    [System.Serializable]
    public class GroupSpawnPoint
    {
        public List<SpawnPoint> spawnData = new List<SpawnPoint>();
    }
}

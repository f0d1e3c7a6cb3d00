using UnityEngine;

namespace Cyrivan.DungeonModuleNs
{
    /// <summary>
    /// The voxel dungeon scene's object: where the player comes in (the map's teleport to the
    /// entrance puts the player there).
    /// </summary>
    public class VoxelDungeonController : MonoBehaviour
    {
        public static VoxelDungeonController Instance { get; private set; }

        public Transform playerBirthPoint;

        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}

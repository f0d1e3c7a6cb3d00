using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// The entrance of a voxel dungeon building's portal; the voxel dungeon data collects these
    /// from each building, and the treasure revealer points at them.
    /// </summary>
    public class DynamicRoomScenePortalEnter : MonoBehaviour
    {
    }
}

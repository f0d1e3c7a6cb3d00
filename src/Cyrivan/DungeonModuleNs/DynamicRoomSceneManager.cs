using Cyrivan.ModuleNs;
using UnityEngine;

namespace Cyrivan.DungeonModuleNs
{
    /// <summary>
    /// The scenes whose rooms are built as they are played (the voxel dungeons: dug terrain,
    /// buildings placed with their stone groups and portals). Resetting one drops all that is kept
    /// of it, so it comes back new.
    /// </summary>
    [ModuleRequire(typeof(VoxelDungeonManager))]
    public class DynamicRoomSceneManager : Module<DynamicRoomSceneManager>
    {
        public void ResetScene(string sceneName)
        {
            VoxelDungeonData data = Module<VoxelDungeonManager>.Self.GetVoxelDungeonData(sceneName);
            if (data == null)
            {
                Debug.Log("nothing kept of scene " + sceneName);
                return;
            }
            data.ResetAllData();
        }
    }
}

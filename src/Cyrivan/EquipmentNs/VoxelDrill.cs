using UnityEngine;
using Cyrivan.ModuleNs;
using Cyrivan.SkillNs;
using Cyrivan.VoxelAimNs;

namespace Cyrivan.EquipmentNs
{
    /// <summary>
    /// A drill that digs the voxel terrain, one stroke per interval; the wearer picks the action by this type.
    /// </summary>
    public class VoxelDrill : IntervalSkillEquipment
    {
        const float Step = 0.5f;

        /// <summary>
        /// What the stroke digs: the first solid voxel of the terrain in front of the drill within
        /// range, dug along the drill's facing with the player's dig radius and intensity; null
        /// outside a voxel scene or with none in reach.
        /// </summary>
        public override ISkillReceivable FetchSkillReceiver()
        {
            if (VoxelTerrainManager.GetInstance == null)
            {
                return null;
            }
            for (float distance = 0f; distance <= range; distance += Step)
            {
                Vector3 point = transform.position + transform.forward * distance;
                if (VoxelTerrainUtils.IsVaildVoxel(point))
                {
                    VoxelTarget target = new VoxelTarget();
                    target.Set(transform.position, transform.forward, VoxelTerrainUtils.RoundToVoxelWorldPosition(point), Module<Player>.Self.DigIntensity, Module<Player>.Self.DigRadius);
                    return target;
                }
            }
            return null;
        }
    }
}

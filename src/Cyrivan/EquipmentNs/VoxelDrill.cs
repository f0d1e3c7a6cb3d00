namespace Cyrivan.EquipmentNs
{
    /// <summary>
    /// A drill that digs the voxel terrain, one stroke per interval; the wearer picks the action by this type.
    /// </summary>
    public class VoxelDrill : IntervalSkillEquipment
    {
    }
}

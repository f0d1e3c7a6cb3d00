/*
 * Kinds of aim target. Max, seven, counts the kinds before it.
 */
namespace Cyrivan.AimSystemNs
{
    public enum AimDeviceEnum
    {
        Voxel,
        Tree,
        Plant,
        Farmland_Init,
        Farmland_Ploughed,
        Stone,
        Bucket,
        Max
    }
}

/*
 * Intent filter kinds: NoTarget comes first, then the same names as AimDeviceEnum, each valued one
 * higher.
 */
namespace Cyrivan.IntendNs
{
    public enum FilterType
    {
        NoTarget,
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

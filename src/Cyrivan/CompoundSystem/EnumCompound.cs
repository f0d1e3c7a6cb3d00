/*
 * Craft categories with explicit values zero to four, and Max five. A separate enum holds three
 * synthesis levels.
 */
namespace Cyrivan.CompoundSystem
{
    public enum EnumCompound     
    {
        Equipment = 0,
        Parts = 1,
        Food = 2,
        Furniture = 3,
        Other = 4,
        Max = 5,
    }

    public enum SynthesisLevelEnum
    {
        Low,
        Middle,
        High
    }
}

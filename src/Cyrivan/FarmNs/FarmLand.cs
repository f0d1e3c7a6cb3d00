/*
 * A row and column grid coordinate, plus the stages of a farm plot.
 */
namespace Cyrivan.FarmNs
{
    public struct FarmVector
    {
        public int row;
        public int column;
    }

    public enum FarmLandType
    {
        Init,
        Assarted,
        planted,
        watered,
        MAX
    }
}

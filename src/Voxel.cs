/// <summary>
/// One cell of the voxel terrain: how full it is (0 empty, 255 solid; 128 and up counts as ground)
/// and its material type.
/// </summary>
public struct Voxel
{
    /// <summary>
    /// The six face neighbours, as x, y, z offsets in groups of three.
    /// </summary>
    public static readonly int[] OfsNeighbour = new int[]
    {
        1, 0, 0,
        -1, 0, 0,
        0, 1, 0,
        0, -1, 0,
        0, 0, 1,
        0, 0, -1,
    };

    public byte Volume;
    public byte Type;

    public Voxel(byte volume, byte type)
    {
        Volume = volume;
        Type = type;
    }
}

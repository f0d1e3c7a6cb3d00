/// <summary>
/// A voxel material type with its share of a mix ("1_70,2_15,3_15" gives three, scaled to sum 1).
/// </summary>
public class VoxelTypeProb
{
    public byte type;
    public float probability;

    public VoxelTypeProb(byte type, float probability)
    {
        this.type = type;
        this.probability = probability;
    }
}

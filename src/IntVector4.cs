/// <summary>
/// A chunk position with its LOD level in w, as IVxLodDataUpdater names it.
/// </summary>
public struct IntVector4
{
    public int x;
    public int y;
    public int z;
    public int w;
}

using Cyrivan.HomeNs;

namespace Cyrivan.HomeViewerNs
{
    /// <summary>
    /// The item being put down in building mode and the way it is turned.
    /// </summary>
    public class ItemPutInfo
    {
        public int itemId;
        public Rotation rotation;
    }
}

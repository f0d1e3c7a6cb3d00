namespace Cyrivan.Festival
{
    /// <summary>
    /// What a festival gives the player: an item and how many.
    /// </summary>
    public class GiftData
    {
        public int itemId;
        public int count;
    }
}

namespace Cyrivan.ItemSystem
{
    /// <summary>
    /// One slot of an item table: locked until its row is bought, and holding one stack or none.
    /// </summary>
    public class TableSlot
    {
        public ItemObject itemObj;
        public bool unlocked;
    }
}

namespace Cyrivan.SpawnNs
{
    /// <summary>
    /// A row of "Spawn_Plant": the drop a plant gives, its model, and how many days it lives.
    /// </summary>
    public class SpawnInfoDropItem
    {
        [DbReader.DbField("ID", ',')]
        public int id;
        [DbReader.DbField("ItemId", ',')]
        public int itemId;
        [DbReader.DbField("DropModelPath", ',')]
        public string dropModelPath;
        /// <summary>
        /// Days, with fractions (1.5 is a day and a half).
        /// </summary>
        [DbReader.DbField("Time", ',')]
        public float time;
    }
}

namespace Cyrivan.EffectNs
{
    /// <summary>
    /// One row of the Effect table: an effect's id and its prefab's Resources path.
    /// </summary>
    public class EffectData
    {
        [DbReader.DbField("id", ',')]
        public int id;

        [DbReader.DbField("path", ',')]
        public string path;
    }
}

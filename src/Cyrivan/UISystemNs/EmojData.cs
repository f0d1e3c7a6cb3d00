namespace Cyrivan.UISystemNs
{
    /// <summary>
    /// An emoji an actor shows over its head (Emoji table): its prefab and how long it stays.
    /// </summary>
    public class EmojData
    {
        [DbReader.DbField("path", ',')]
        public string path;
        [DbReader.DbField("delay", ',')]
        public float delay;
    }
}

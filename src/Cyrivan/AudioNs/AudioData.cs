namespace Cyrivan.AudioNs
{
    /// <summary>
    /// One row of the Audio table: a sound's id, its clip's Resources path and the name of the
    /// mixer group it plays through.
    /// </summary>
    public class AudioData
    {
        [DbReader.DbField("id", ',')]
        public int id;

        [DbReader.DbField("path", ',')]
        public string path;

        [DbReader.DbField("output", ',')]
        public string output;
    }
}

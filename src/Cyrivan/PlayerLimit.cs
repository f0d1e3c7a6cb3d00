using System.Collections.Generic;
using System.IO;

namespace Cyrivan
{
    /// <summary>
    /// The player's counted limits (how often a limited thing was done), kept by id and saved with
    /// the player: a count, then each id and its value.
    /// </summary>
    public class PlayerLimit
    {
        Dictionary<int, int> counts = new Dictionary<int, int>();

        public void Serialize(BinaryWriter w)
        {
            w.Write(counts.Count);
            foreach (KeyValuePair<int, int> pair in counts)
            {
                w.Write(pair.Key);
                w.Write(pair.Value);
            }
        }

        public void Deserialize(BinaryReader r)
        {
            counts.Clear();
            int count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                int id = r.ReadInt32();
                counts[id] = r.ReadInt32();
            }
        }
    }
}

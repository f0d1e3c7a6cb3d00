using System.IO;

namespace RensaTia
{
    /// <summary>
    /// The saved state of one part of a creation site.
    /// </summary>
    public class CPartsSaveData
    {
        public int partId;
        public CPartState state;

        public void Serialize(BinaryWriter w)
        {
            w.Write(partId);
            w.Write((int)state);
        }

        public void Deserialize(BinaryReader r, int version)
        {
            partId = r.ReadInt32();
            state = (CPartState)r.ReadInt32();
        }
    }
}

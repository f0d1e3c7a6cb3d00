using System.IO;

namespace Cyrivan
{
    /// <summary>
    /// Hands out ids from start upwards, wrapping to min past max; the next id is kept in the save.
    /// </summary>
    public class IdGenerator
    {
        int min;
        int max;
        int next;

        public IdGenerator(int start) : this(start, start, int.MaxValue)
        {
        }

        public IdGenerator(int start, int min, int max)
        {
            this.next = start;
            this.min = min;
            this.max = max;
        }

        public int Fetch()
        {
            int id = next;
            next = next >= max ? min : next + 1;
            return id;
        }

        /// <summary>
        /// True for an id this generator has handed out (before any wrap).
        /// </summary>
        public bool IsValid(int id)
        {
            return id >= min && id < next;
        }

        public void Serialize(BinaryWriter w)
        {
            w.Write(next);
        }

        public void Deserialize(BinaryReader r)
        {
            next = r.ReadInt32();
        }
    }
}

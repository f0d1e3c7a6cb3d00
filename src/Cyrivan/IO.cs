/*
 * Static helpers write and read a few values with BinaryWriter and BinaryReader. Each reader takes
 * bytes in the same order its writer put them, so a save read back field by field lands on the
 * same values. Nullable strings and int lists carry a leading flag or count so the reader knows
 * how much follows.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// Archive helpers for values BinaryWriter has no method for.
    /// </summary>
    public static class IO
    {
        public static void WriteNullableString(BinaryWriter w, string value)
        {
            // The flag comes first so ReadNullableString knows whether a string follows; a null
            // string costs a single byte.
            w.Write(value != null);
            if (value != null)
                w.Write(value);
        }

        public static string ReadNullableString(BinaryReader r)
        {
            return r.ReadBoolean() ? r.ReadString() : null;
        }

        public static void WriteVector3(BinaryWriter w, Vector3 value)
        {
            w.Write(value.x);
            w.Write(value.y);
            w.Write(value.z);
        }

        public static Vector3 ReadVector3(BinaryReader r)
        {
            // Read into locals so x, y and z are taken in the order WriteVector3 wrote them.
            float x = r.ReadSingle();
            float y = r.ReadSingle();
            return new Vector3(x, y, r.ReadSingle());
        }

        /// <summary>
        /// Takes the value before the writer, unlike the other writers here.
        /// </summary>
        public static void WriteInt32(int value, BinaryWriter w)
        {
            w.Write(value);
        }

        public static int ReadInt32(BinaryReader r)
        {
            return r.ReadInt32();
        }

        /// <summary>
        /// A null list is written as an empty one.
        /// </summary>
        public static void WriteIntList(BinaryWriter w, List<int> list)
        {
            // A null list writes count 0, so ReadIntList gives back an empty list, never null.
            w.Write(list != null ? list.Count : 0);
            if (list == null)
                return;
            foreach (int v in list)
                w.Write(v);
        }

        public static List<int> ReadIntList(BinaryReader r)
        {
            int count = r.ReadInt32();
            List<int> list = new List<int>(count);
            for (int i = 0; i < count; i++)
                list.Add(r.ReadInt32());
            return list;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Cyrivan
{
    /// <summary>
    /// A dictionary keyed by two keys, the second under the first, so everything under a first
    /// key goes at once. Saved as counts and values; keys and values are numbers or strings.
    /// </summary>
    public class DDictionary<TKey1, TKey2, TValue>
    {
        private Dictionary<TKey1, Dictionary<TKey2, TValue>> items = new Dictionary<TKey1, Dictionary<TKey2, TValue>>();

        public TValue this[TKey1 key1, TKey2 key2]
        {
            get { return items[key1][key2]; }
            set { Inner(key1)[key2] = value; }
        }

        public bool ContainsKey(TKey1 key1, TKey2 key2)
        {
            Dictionary<TKey2, TValue> inner;
            return items.TryGetValue(key1, out inner) && inner.ContainsKey(key2);
        }

        /// <summary>
        /// Throws for a pair already there, as Dictionary.Add does.
        /// </summary>
        public void Add(TKey1 key1, TKey2 key2, TValue value)
        {
            Inner(key1).Add(key2, value);
        }

        /// <summary>
        /// Removes everything under the first key.
        /// </summary>
        public bool RemoveKeys_1(TKey1 key1)
        {
            return items.Remove(key1);
        }

        public void Clear()
        {
            items.Clear();
        }

        public void Serialize(BinaryWriter w)
        {
            w.Write(items.Count);
            foreach (KeyValuePair<TKey1, Dictionary<TKey2, TValue>> outer in items)
            {
                Write(w, outer.Key);
                w.Write(outer.Value.Count);
                foreach (KeyValuePair<TKey2, TValue> inner in outer.Value)
                {
                    Write(w, inner.Key);
                    Write(w, inner.Value);
                }
            }
        }

        /// <summary>
        /// Replaces what the dictionary holds with what was saved.
        /// </summary>
        public void Deserialize(BinaryReader r)
        {
            items.Clear();
            int count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                TKey1 key1 = Read<TKey1>(r);
                int innerCount = r.ReadInt32();
                for (int j = 0; j < innerCount; j++)
                {
                    TKey2 key2 = Read<TKey2>(r);
                    Add(key1, key2, Read<TValue>(r));
                }
            }
        }

        private Dictionary<TKey2, TValue> Inner(TKey1 key1)
        {
            Dictionary<TKey2, TValue> inner;
            if (!items.TryGetValue(key1, out inner))
            {
                inner = new Dictionary<TKey2, TValue>();
                items.Add(key1, inner);
            }
            return inner;
        }

        private static void Write(BinaryWriter w, object value)
        {
            w.Write(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        private static T Read<T>(BinaryReader r)
        {
            return (T)Convert.ChangeType(r.ReadString(), typeof(T), CultureInfo.InvariantCulture);
        }
    }
}

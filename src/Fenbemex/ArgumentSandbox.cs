using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Fenbemex
{
    /// <summary>
    /// Keeps the serialized fields of an object (public or [SerializeField], as the inspector
    /// shows them) at the time of Record, and puts them back on Recovery. Arrays and lists are
    /// copied, so changes to their items are undone too.
    /// </summary>
    public class ArgumentSandbox<T> where T : class
    {
        private readonly Dictionary<FieldInfo, object> mValues = new Dictionary<FieldInfo, object>();

        public void Record(T target)
        {
            mValues.Clear();
            for (Type t = target.GetType(); t != null && t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)))
                    {
                        continue;
                    }
                    mValues[f] = Copy(f.GetValue(target));
                }
            }
        }

        public void Recovery(T target)
        {
            foreach (KeyValuePair<FieldInfo, object> kv in mValues)
            {
                kv.Key.SetValue(target, Copy(kv.Value));
            }
        }

        private static object Copy(object value)
        {
            Array array = value as Array;
            if (array != null)
            {
                return array.Clone();
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(item);
                }
                return copy;
            }
            return value;
        }
    }
}

// Stand-in for Unity's ScriptableObject: a data asset object; CreateInstance makes a fresh one.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }
}

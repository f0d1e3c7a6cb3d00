// Stand-in for Unity's Resources: Load gives what the engine part reads from files under
// Resources/ (LoadFromFile), else a blank placeholder of the asked type named after the path
// (a GameObject prefab outside the scene, a component on one, or a bare object). The same path and
// type give the same object again, as Unity's loaded assets do.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Resources
    {
        static readonly Dictionary<KeyValuePair<string, Type>, Object> s_Loaded = new Dictionary<KeyValuePair<string, Type>, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            // Kept per data folder: a test may point Application.dataPath at its own assets for a while.
            KeyValuePair<string, Type> key = new KeyValuePair<string, Type>(Application.dataPath + "|" + path, systemTypeInstance);
            Object obj;
            if (s_Loaded.TryGetValue(key, out obj) && obj != null)
            {
                return obj;
            }
            obj = null;
            LoadFromFile(path, systemTypeInstance, ref obj);
            if (obj == null)
            {
                obj = Placeholder(path, systemTypeInstance);
            }
            s_Loaded[key] = obj;
            return obj;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<Object> found = new List<Object>();
            LoadAllFromFiles(path, typeof(T), found);
            T[] result = new T[found.Count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = (T)found[i];
            }
            return result;
        }

        static Object Placeholder(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                EngineLoop.s_AssetScope++;
                try
                {
                    GameObject go = new GameObject(name);
                    if (type == typeof(Object) || type == typeof(GameObject))
                    {
                        return go;
                    }
                    return go.GetComponent(type) ?? go.AddComponent(type);
                }
                finally
                {
                    EngineLoop.s_AssetScope--;
                }
            }
            Object obj = (Object)Object.NewInstance(type);
            obj.name = name;
            return obj;
        }

        // The engine part reads assets kept as files under Resources/ here.
        static partial void LoadFromFile(string path, Type type, ref Object result);

        static partial void LoadAllFromFiles(string path, Type type, List<Object> found);
    }
}

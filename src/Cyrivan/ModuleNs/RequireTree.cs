using System;
using System.Collections.Generic;
using System.Reflection;

namespace Cyrivan.ModuleNs
{
    /// <summary>
    /// The require graph of every module type. A module's depth is one more than the deepest
    /// module that requires it, so sorting by falling depth puts each module after all it needs.
    /// </summary>
    public class RequireTree
    {
        private Dictionary<Type, List<Type>> requiredBy = new Dictionary<Type, List<Type>>();
        private Dictionary<Type, int> depths = new Dictionary<Type, int>();

        public static Type[] GetRequires(Type type)
        {
            ModuleRequireAttribute attr = (ModuleRequireAttribute)Attribute.GetCustomAttribute(type, typeof(ModuleRequireAttribute));
            return attr != null ? attr.requires : null;
        }

        /// <summary>
        /// Reads the requires of every class that implements baseType, in its assembly and those
        /// referencing it. Fails on a require cycle.
        /// </summary>
        public bool Init(Type baseType)
        {
            requiredBy.Clear();
            depths.Clear();
            List<Type> types = new List<Type>();
            foreach (Type t in Implementations(baseType))
            {
                types.Add(t);
                Type[] requires = GetRequires(t);
                if (requires == null)
                    continue;
                foreach (Type r in requires)
                {
                    List<Type> list;
                    if (!requiredBy.TryGetValue(r, out list))
                    {
                        list = new List<Type>();
                        requiredBy.Add(r, list);
                    }
                    list.Add(t);
                }
            }

            HashSet<Type> visiting = new HashSet<Type>();
            foreach (Type t in types)
            {
                if (Depth(t, visiting) < 0)
                    return false;
            }
            return true;
        }

        private static IEnumerable<Type> Implementations(Type baseType)
        {
            string home = baseType.Assembly.FullName;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.FullName != home && !Array.Exists(assembly.GetReferencedAssemblies(), a => a.FullName == home))
                    continue;
                foreach (Type t in assembly.GetTypes())
                {
                    if (t.IsClass && !t.IsAbstract && baseType.IsAssignableFrom(t))
                        yield return t;
                }
            }
        }

        public int GetDepth(Type type)
        {
            int depth;
            return depths.TryGetValue(type, out depth) ? depth : 0;
        }

        // -1 when the type is in a cycle.
        private int Depth(Type type, HashSet<Type> visiting)
        {
            int depth;
            if (depths.TryGetValue(type, out depth))
                return depth;
            if (!visiting.Add(type))
                return -1;

            depth = 0;
            List<Type> users;
            if (requiredBy.TryGetValue(type, out users))
            {
                foreach (Type user in users)
                {
                    int d = Depth(user, visiting);
                    if (d < 0)
                        return -1;
                    depth = Math.Max(depth, d + 1);
                }
            }
            visiting.Remove(type);
            depths.Add(type, depth);
            return depth;
        }
    }
}

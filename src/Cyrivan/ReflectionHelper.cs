using System;
using System.Collections.Generic;
using System.Reflection;

namespace Cyrivan
{
    public static class ReflectionHelper
    {
        /// <summary>
        /// One new instance of every class of the game's assembly that implements T and can be made
        /// with new (a public constructor without arguments); engine objects (components, assets)
        /// are made by the engine and are left out.
        /// </summary>
        public static List<T> GetExecutingAssemblyInterfacesAndCreate<T>()
        {
            List<T> instances = new List<T>();
            foreach (Type type in Assembly.GetExecutingAssembly().GetTypes())
            {
                if (type.IsClass && !type.IsAbstract && typeof(T).IsAssignableFrom(type)
                    && !typeof(UnityEngine.Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    instances.Add((T)Activator.CreateInstance(type));
                }
            }
            return instances;
        }
    }
}

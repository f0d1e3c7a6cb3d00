/*
 * Static helpers for two jobs: picking the item with the lowest or highest selector value, and
 * finding and instantiating through reflection each type in an assembly that implements a given
 * interface.
 */
using System;
using System.Collections.Generic;
using LinqTools;
using System.Reflection;

namespace Cyrivan.OverrideDunGenPackage
{
    public class OverrideDunGenHelper
    {


        /// <summary>
        /// Returns default(T) for an empty sequence. Ties keep the earliest item, and because the
        /// comparison is strict, an item scoring exactly float.MaxValue or NaN is never picked.
        /// </summary>
        public static T MinItem<T>( IEnumerable<T> enumerable, Func<T, float> selector )
        {
            T result = default( T );
            var selectResult = float.MaxValue;

            foreach ( var item in enumerable )
            {
                var currSelectResult = selector( item );
                if ( currSelectResult < selectResult )
                {
                    selectResult = currSelectResult;
                    result = item;
                }
            }

            return result;
        }

        /// <summary>
        /// Mirror of MinItem: the earliest highest value wins, and an item scoring exactly
        /// float.MinValue or NaN is never picked.
        /// </summary>
        public static T MaxItem<T>( IEnumerable<T> enumerable, Func<T, float> selector )
        {
            T result = default( T );
            var selectResult = float.MinValue;
            foreach ( var item in enumerable )
            {
                var currSelectResult = selector( item );
                if ( currSelectResult > selectResult )
                {
                    selectResult = currSelectResult;
                    result = item;
                }
            }

            return result;
        }

        public static T GetAssemblyCreateInstance<T>( Assembly assembly,Type type )
        {
            return (T)assembly.CreateInstance( type.FullName );
        }

        public static Type[] GetAssemblyInterfaceTypes( Assembly assembly, Type type )
        {
            // Types are matched by the interface's short Name, so an interface with the same name
            // from another namespace also counts.
            var arr = assembly.GetTypes().Where( m => m.GetInterface( type.Name ) != null ).ToArray();
            return arr;
        }

        public static TInterface[] GetAssemblyInterfacesAndCreate<TInterface>( object assemblyReferenceObject )
        {
            return GetAssemblyInterfacesAndCreate<TInterface>( Assembly.GetAssembly( assemblyReferenceObject.GetType() ) );
        }

        public static TInterface[] GetAssemblyInterfacesAndCreate<TInterface>( Assembly assembly )
        {
            var typeArr = GetAssemblyInterfaceTypes( assembly, typeof( TInterface ) );
            var result = new TInterface[typeArr.Length];

            for ( int i = 0; i < result.Length; i++ )
            {
                // Abstract types, including interfaces, are skipped and leave a default slot, so
                // the array length equals the number of matched types.
                if ( typeArr[i].IsAbstract )
                    continue;
                result[i] = GetAssemblyCreateInstance<TInterface>( assembly, typeArr[i] );
            }

            return result;
        }
    }
}

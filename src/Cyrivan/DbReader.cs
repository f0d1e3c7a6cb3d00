using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace Cyrivan
{
    /// <summary>
    /// Turns table rows into objects: each field or property marked [DbField(column, separator)]
    /// takes its column's text, split on the separator for arrays and Vector3 ("x,y,z").
    /// An empty cell leaves a single value at its default and gives an empty array.
    /// </summary>
    public static class DbReader
    {
        [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
        public class DbFieldAttribute : Attribute
        {
            public string column;
            public char separator;

            public DbFieldAttribute(string column, char separator)
            {
                this.column = column;
                this.separator = separator;
            }
        }

        /// <summary>
        /// Reads every remaining row; capacity is the list's starting size.
        /// </summary>
        public static List<T> Read<T>(SqliteDataReader reader, int capacity = 0)
        {
            List<T> list = new List<T>(capacity);
            while (reader.Read())
            {
                list.Add(ReadItem<T>(reader));
            }
            return list;
        }

        /// <summary>
        /// Reads the row the reader stands on. A column the row type names but the query lacks
        /// throws IndexOutOfRangeException.
        /// </summary>
        public static T ReadItem<T>(SqliteDataReader reader)
        {
            T item = (T)Activator.CreateInstance(typeof(T), true);
            for (Type type = typeof(T); type != null; type = type.BaseType)
            {
                foreach (MemberInfo member in type.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    DbFieldAttribute field = (DbFieldAttribute)Attribute.GetCustomAttribute(member, typeof(DbFieldAttribute));
                    if (field == null)
                    {
                        continue;
                    }
                    string text = reader.GetString(reader.GetOrdinal(field.column)) ?? string.Empty;
                    FieldInfo fieldInfo = member as FieldInfo;
                    PropertyInfo property = member as PropertyInfo;
                    object value = Parse(text, fieldInfo != null ? fieldInfo.FieldType : property.PropertyType, field.separator);
                    if (value == null)
                    {
                        continue;
                    }
                    if (fieldInfo != null)
                    {
                        fieldInfo.SetValue(item, value);
                    }
                    else
                    {
                        property.SetValue(item, value, null);
                    }
                }
            }
            return item;
        }

        /// <summary>
        /// Returns null for an empty single value, so the member keeps its default.
        /// </summary>
        static object Parse(string text, Type type, char separator)
        {
            if (type == typeof(string))
            {
                return text;
            }
            if (type.IsArray)
            {
                string[] parts = text.Split(new char[] { separator }, StringSplitOptions.RemoveEmptyEntries);
                Array array = Array.CreateInstance(type.GetElementType(), parts.Length);
                for (int i = 0; i < parts.Length; i++)
                {
                    array.SetValue(Parse(parts[i], type.GetElementType(), separator), i);
                }
                return array;
            }
            text = text.Trim();
            if (text.Length == 0)
            {
                return null;
            }
            if (type == typeof(Vector3))
            {
                string[] xyz = text.Split(separator);
                return new Vector3(ParseFloat(xyz[0]), ParseFloat(xyz[1]), ParseFloat(xyz[2]));
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        static float ParseFloat(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}

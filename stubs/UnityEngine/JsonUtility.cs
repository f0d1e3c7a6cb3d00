// Stand-in for Unity's JsonUtility, written as Unity documents it: the fields it serializes are
// the public and [SerializeField] instance fields (not static, const, readonly or
// [NonSerialized]) of the object and of nested [Serializable] classes and structs (and
// UnityEngine's value types such as Vector3), with lists and arrays of those; properties and
// dictionaries are not serialized, a null string or nested class is written as empty, and
// Object references are left out. The prefab reader sets component fields through SerializedFields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            var sb = new StringBuilder();
            SerializedFields.Write(sb, obj, obj.GetType());
            return sb.ToString();
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            // A type derived from Object, such as a MonoBehaviour or ScriptableObject, is built
            // here with Activator and filled in. Unity's FromJson instead throws an
            // ArgumentException for such types.
            object target = SerializedFields.Create(typeof(T));
            SerializedFields.Read(target, (Dictionary<string, object>)MiniJson.Parse(json), null, false);
            return (T)target;
        }
    }

    /// <summary>Reads and writes the fields Unity serializes, by JsonUtility's rules.</summary>
    static class SerializedFields
    {
        static readonly Type[] Roots =
        {
            typeof(object), typeof(ValueType), typeof(Object), typeof(Component), typeof(Behaviour),
            typeof(MonoBehaviour), typeof(ScriptableObject)
        };

        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public static IEnumerable<FieldInfo> Of(Type type)
        {
            var chain = new List<Type>();
            for (var t = type; t != null && Array.IndexOf(Roots, t) < 0; t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (var t in chain)
            {
                foreach (var f in t.GetFields(Declared))
                {
                    if (!f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Supported(f.FieldType))
                    {
                        yield return f;
                    }
                }
            }
        }

        static Type ElementOf(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return type.GetGenericArguments()[0];
            }
            return null;
        }

        static bool Plain(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal);
        }

        static bool Nested(Type type)
        {
            // Delegates are marked serializable by the compiler, but Unity never serializes them.
            return !typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && !type.IsGenericType
                && !typeof(Delegate).IsAssignableFrom(type) && type.Assembly != typeof(object).Assembly
                && (type.IsSerializable || (type.IsValueType && type.Namespace == "UnityEngine"));
        }

        static bool Supported(Type type)
        {
            var element = ElementOf(type);
            var t = element ?? type;
            return Plain(t) || Nested(t) || typeof(Object).IsAssignableFrom(t) && (element == null || ElementOf(element) == null);
        }

        public static object Create(Type type)
        {
            if (type == typeof(string))
            {
                return "";
            }
            return Activator.CreateInstance(type, true);
        }

        public static void Write(StringBuilder sb, object obj, Type type)
        {
            var receiver = obj as ISerializationCallbackReceiver;
            if (receiver != null)
            {
                receiver.OnBeforeSerialize();
            }
            sb.Append('{');
            bool first = true;
            foreach (var f in Of(type))
            {
                var t = ElementOf(f.FieldType) ?? f.FieldType;
                // Fields that hold Object references, alone or in a list or array, are left out of
                // the text here. Unity's ToJson writes each such reference as an object that
                // carries its instanceID.
                if (typeof(Object).IsAssignableFrom(t))
                {
                    continue;
                }
                if (!first)
                {
                    sb.Append(',');
                }
                first = false;
                MiniJson.Quote(sb, f.Name);
                sb.Append(':');
                WriteValue(sb, f.GetValue(obj), f.FieldType);
            }
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object value, Type type)
        {
            var element = ElementOf(type);
            if (element != null)
            {
                sb.Append('[');
                if (value != null)
                {
                    int i = 0;
                    foreach (var item in (IEnumerable)value)
                    {
                        if (i++ > 0)
                        {
                            sb.Append(',');
                        }
                        WriteValue(sb, item, element);
                    }
                }
                sb.Append(']');
            }
            else if (type == typeof(string))
            {
                MiniJson.Quote(sb, (string)value ?? "");
            }
            else if (type == typeof(bool))
            {
                sb.Append((bool)value ? "true" : "false");
            }
            else if (type.IsEnum)
            {
                sb.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            else if (type == typeof(float))
            {
                sb.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (type == typeof(double))
            {
                sb.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (Plain(type))
            {
                sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else
            {
                Write(sb, value ?? Create(type), type);
            }
        }

        /// <summary>
        /// Sets the serialized fields of target named in json. Fields of Object type take a string
        /// that resolve turns into the reference; without resolve they are left as they are. With
        /// fill, a string, array, list or nested class still null is made empty, as Unity's
        /// serializer leaves none of them null.
        /// </summary>
        public static void Read(object target, Dictionary<string, object> json, Func<string, Type, Object> resolve, bool fill)
        {
            depth++;
            try
            {
                ReadFields(target, json, resolve, fill && depth <= 7);
            }
            finally
            {
                depth--;
            }
            var receiver = target as ISerializationCallbackReceiver;
            if (receiver != null)
            {
                receiver.OnAfterDeserialize();
            }
        }

        [ThreadStatic]
        static int depth;

        static void ReadFields(object target, Dictionary<string, object> json, Func<string, Type, Object> resolve, bool fill)
        {
            foreach (var f in Of(target.GetType()))
            {
                object value;
                var t = ElementOf(f.FieldType) ?? f.FieldType;
                if (json.TryGetValue(f.Name, out value))
                {
                    if (!typeof(Object).IsAssignableFrom(t) || resolve != null)
                    {
                        f.SetValue(target, ToField(value, f.FieldType, resolve, fill));
                    }
                }
                else if (fill && f.GetValue(target) == null && (t != f.FieldType || !typeof(Object).IsAssignableFrom(t)))
                {
                    f.SetValue(target, ToField(null, f.FieldType, resolve, fill));
                }
            }
        }

        static object ToField(object value, Type type, Func<string, Type, Object> resolve, bool fill)
        {
            var element = ElementOf(type);
            if (element != null)
            {
                var items = value as List<object> ?? new List<object>();
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (var item in items)
                {
                    list.Add(ToField(item, element, resolve, fill));
                }
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(element, list.Count);
                    list.CopyTo(array, 0);
                    return array;
                }
                return list;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return value is string ? resolve((string)value, type) : null;
            }
            if (type == typeof(string))
            {
                return value as string ?? "";
            }
            if (type == typeof(bool))
            {
                return value is bool && (bool)value;
            }
            if (Plain(type))
            {
                var text = value as string;
                if (text == null)
                {
                    return Activator.CreateInstance(type);
                }
                if (type.IsEnum)
                {
                    return Enum.ToObject(type, long.Parse(text, CultureInfo.InvariantCulture));
                }
                return System.Convert.ChangeType(double.Parse(text, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
            }
            var obj = Create(type);
            var fields = value as Dictionary<string, object>;
            if (fields != null || fill)
            {
                Read(obj, fields ?? new Dictionary<string, object>(), resolve, fill);
            }
            return obj;
        }
    }

    /// <summary>
    /// A small JSON reader: objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;,
    /// strings string, numbers their text (a MiniJson.Number), true/false bool, null null.
    /// </summary>
    static class MiniJson
    {
        public static object Parse(string json)
        {
            int i = 0;
            var value = Value(json, ref i);
            Skip(json, ref i);
            if (i != json.Length)
            {
                throw new ArgumentException("JSON parse error: unexpected text at " + i);
            }
            return value;
        }

        static void Skip(string s, ref int i)
        {
            while (i < s.Length && char.IsWhiteSpace(s[i]))
            {
                i++;
            }
        }

        static object Value(string s, ref int i)
        {
            Skip(s, ref i);
            if (i >= s.Length)
            {
                throw new ArgumentException("JSON parse error: unexpected end");
            }
            char c = s[i];
            if (c == '{')
            {
                var obj = new Dictionary<string, object>();
                i++;
                Skip(s, ref i);
                if (s[i] == '}')
                {
                    i++;
                    return obj;
                }
                while (true)
                {
                    Skip(s, ref i);
                    var key = String(s, ref i);
                    Skip(s, ref i);
                    Expect(s, ref i, ':');
                    obj[key] = Value(s, ref i);
                    Skip(s, ref i);
                    if (s[i] == ',')
                    {
                        i++;
                        continue;
                    }
                    Expect(s, ref i, '}');
                    return obj;
                }
            }
            if (c == '[')
            {
                var list = new List<object>();
                i++;
                Skip(s, ref i);
                if (s[i] == ']')
                {
                    i++;
                    return list;
                }
                while (true)
                {
                    list.Add(Value(s, ref i));
                    Skip(s, ref i);
                    if (s[i] == ',')
                    {
                        i++;
                        continue;
                    }
                    Expect(s, ref i, ']');
                    return list;
                }
            }
            if (c == '"')
            {
                return String(s, ref i);
            }
            int start = i;
            while (i < s.Length && "{}[],: \t\r\n".IndexOf(s[i]) < 0)
            {
                i++;
            }
            var word = s.Substring(start, i - start);
            switch (word)
            {
                case "true": return true;
                case "false": return false;
                case "null": return null;
            }
            double d;
            if (!double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
            {
                throw new ArgumentException("JSON parse error: bad value '" + word + "'");
            }
            return word;
        }

        static void Expect(string s, ref int i, char c)
        {
            if (i >= s.Length || s[i] != c)
            {
                throw new ArgumentException("JSON parse error: expected '" + c + "' at " + i);
            }
            i++;
        }

        static string String(string s, ref int i)
        {
            Expect(s, ref i, '"');
            var sb = new StringBuilder();
            while (s[i] != '"')
            {
                char c = s[i++];
                if (c == '\\')
                {
                    c = s[i++];
                    switch (c)
                    {
                        case 'n': c = '\n'; break;
                        case 'r': c = '\r'; break;
                        case 't': c = '\t'; break;
                        case 'b': c = '\b'; break;
                        case 'f': c = '\f'; break;
                        case 'u':
                            c = (char)int.Parse(s.Substring(i, 4), NumberStyles.HexNumber);
                            i += 4;
                            break;
                    }
                }
                sb.Append(c);
            }
            i++;
            return sb.ToString();
        }

        public static void Quote(StringBuilder sb, string text)
        {
            sb.Append('"');
            foreach (char c in text)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            sb.Append('"');
        }
    }
}

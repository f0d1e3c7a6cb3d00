// Stand-in for Unity's Object: the base of every engine object. A destroyed object compares equal
// to null and is false in `if (obj)`, as in Unity. Instantiate copies a GameObject with its children
// and components (serialized fields copied, references inside the copy remapped); Destroy takes
// effect at the end of the frame (EngineLoop), optionally after a delay.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace UnityEngine
{
    public partial class Object
    {
        static int s_NextInstanceID;

        readonly int m_InstanceID = ++s_NextInstanceID;
        string m_Name = "";
        internal bool m_Destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        public HideFlags hideFlags { get; set; }

        internal virtual string GetName()
        {
            return m_Name;
        }

        internal virtual void SetName(string value)
        {
            m_Name = value;
        }

        public int GetInstanceID()
        {
            // IDs in this stub start at 1 and only grow, while Unity gives objects made at runtime
            // negative IDs, so only their uniqueness matches Unity.
            return m_InstanceID;
        }

        public override int GetHashCode()
        {
            return m_InstanceID;
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object))
            {
                return false;
            }
            return CompareBaseObjects(this, o);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        static bool IsAlive(Object o)
        {
            return !o.m_Destroyed;
        }

        static bool CompareBaseObjects(Object lhs, Object rhs)
        {
            bool lhsNull = ReferenceEquals(lhs, null);
            bool rhsNull = ReferenceEquals(rhs, null);
            if (lhsNull && rhsNull)
            {
                return true;
            }
            if (rhsNull)
            {
                return !IsAlive(lhs);
            }
            if (lhsNull)
            {
                return !IsAlive(rhs);
            }
            return ReferenceEquals(lhs, rhs);
        }

        public static bool operator ==(Object x, Object y)
        {
            return CompareBaseObjects(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !CompareBaseObjects(x, y);
        }

        public static implicit operator bool(Object exists)
        {
            return !CompareBaseObjects(exists, null);
        }

        // Called on the copy after Instantiate has filled it (ScriptableObject may run Awake here).
        internal virtual void AfterClone()
        {
        }

        // Called when the object is destroyed (for objects that are neither GameObject nor Component).
        internal virtual void OnObjectDestroyed()
        {
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                return;
            }
            EngineLoop.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyImmediate(obj, false);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (obj == null)
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
                return;
            }
            // allowDestroyingAssets is ignored in this stub, unlike Unity, which refuses with an
            // error to destroy an asset unless it is true.
            EngineLoop.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (go != null)
            {
                // A child object here marks its root as kept, while Unity only logs a warning that
                // DontDestroyOnLoad works for root GameObjects or components on them.
                go.transform.root.gameObject.m_DontDestroyOnLoad = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, false, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, false, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Clone(original, parent, worldPositionStays, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, true, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, true, true, position, rotation);
        }

        public static Object Instantiate(Object original)
        {
            return Clone(original, null, false, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Clone(original, parent, false, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Clone(original, parent, instantiateInWorldSpace, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, null, true, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Clone(original, parent, true, true, position, rotation);
        }

        static Object Clone(Object original, Transform parent, bool worldStays, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceGo = original as GameObject;
            Component sourceComponent = original as Component;
            if (sourceComponent != null)
            {
                sourceGo = sourceComponent.gameObject;
            }
            if (sourceGo == null)
            {
                Object copy = (Object)NewInstance(original.GetType());
                Dictionary<object, object> none = new Dictionary<object, object>(ReferenceComparer.Instance);
                none[original] = copy;
                CopyFields(original, copy, none, 0);
                copy.m_Name = original.name + "(Clone)";
                copy.AfterClone();
                return copy;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceComparer.Instance);
            GameObject clone = CloneHierarchy(sourceGo, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map, 0);
                }
            }
            clone.name = sourceGo.name + "(Clone)";
            Transform t = clone.transform;
            if (parent != null)
            {
                t.SetParentQuiet(parent, worldStays);
            }
            if (placed)
            {
                t.position = position;
                t.rotation = rotation;
            }
            clone.m_ActiveSelf = sourceGo.m_ActiveSelf;
            GameObject.ActivateTree(clone);
            return sourceComponent != null ? (Object)map[sourceComponent] : clone;
        }

        // Builds the copy of a hierarchy without running any lifecycle message.
        static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(source.name);
            copy.m_ActiveSelf = false;
            copy.tag = source.tag;
            copy.layer = source.layer;
            map[source] = copy;
            foreach (Component c in source.m_Components)
            {
                Component cc;
                if (c is Transform)
                {
                    if (c.GetType() != typeof(Transform))
                    {
                        copy.ReplaceTransform(c.GetType());
                    }
                    cc = copy.transform;
                    Transform st = (Transform)c;
                    copy.transform.SetLocal(st.localPosition, st.localRotation, st.localScale);
                }
                else
                {
                    cc = (Component)NewInstance(c.GetType());
                    cc.m_GameObject = copy;
                    copy.m_Components.Add(cc);
                    EngineLoop.Register(cc);
                    Behaviour b = c as Behaviour;
                    if (b != null)
                    {
                        ((Behaviour)cc).m_Enabled = b.m_Enabled;
                    }
                }
                map[c] = cc;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject childCopy = CloneHierarchy(child.gameObject, map);
                childCopy.m_ActiveSelf = child.gameObject.m_ActiveSelf;
                childCopy.transform.SetParentQuiet(copy.transform, false);
            }
            return copy;
        }

        internal static object NewInstance(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return FormatterServices.GetUninitializedObject(type);
            }
        }

        static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        // The fields Instantiate copies: for the engine's own types every field below the core
        // classes; for game types the ones Unity serializes (public or [SerializeField], not
        // [NonSerialized], static, readonly or of an unserializable type).
        static FieldInfo[] CopiedFields(Type type)
        {
            FieldInfo[] fields;
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out fields))
                {
                    return fields;
                }
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(GameObject))
                {
                    continue;
                }
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (t.Assembly == s_EngineAssembly)
                    {
                        list.Add(f);
                    }
                    else if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && !f.IsInitOnly && IsSerializable(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            fields = list.ToArray();
            lock (s_Fields)
            {
                s_Fields[type] = fields;
            }
            return fields;
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(t.GetGenericArguments()[0]);
            }
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract && !typeof(Object).IsAssignableFrom(t))
            {
                return false;
            }
            if (t.IsGenericType)
            {
                return t.Assembly == s_EngineAssembly;
            }
            return t.Assembly == s_EngineAssembly || t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace != "System" && t.Namespace != "System.Collections.Generic";
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in CopiedFields(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), map, depth + 1));
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is Delegate || value is Type)
            {
                return value;
            }
            if (value is Object)
            {
                object mapped;
                return map.TryGetValue(value, out mapped) ? mapped : value;
            }
            // Past depth 10 the copy shares the original's reference in this stub, whereas Unity's
            // serializer stops at a depth limit of 10 and leaves the deeper data out.
            if (depth > 10)
            {
                return value;
            }
            if (t.IsValueType)
            {
                if (t.Assembly == s_EngineAssembly || t.IsPrimitive || t.Namespace == "System")
                {
                    return value;
                }
                object boxed = RuntimeHelpers.GetObjectValue(value);
                CopyStructFields(value, boxed, map, depth);
                return boxed;
            }
            Array array = value as Array;
            if (array != null)
            {
                if (array.Rank != 1)
                {
                    return array.Clone();
                }
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            object done;
            // Plain objects already copied in this Instantiate are reused, so two fields sharing
            // one object still share one copy, unlike Unity, which serializes such classes by
            // value and gives each field its own copy unless it is marked [SerializeReference].
            if (map.TryGetValue(value, out done))
            {
                return done;
            }
            IDictionary dict = value as IDictionary;
            if (dict != null)
            {
                IDictionary copy = (IDictionary)NewInstance(t);
                map[value] = copy;
                foreach (DictionaryEntry e in dict)
                {
                    copy[e.Key] = CopyValue(e.Value, map, depth + 1);
                }
                return copy;
            }
            IList list = value as IList;
            if (list != null && t.IsGenericType)
            {
                IList copy = (IList)NewInstance(t);
                map[value] = copy;
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            if (t.Namespace != null && t.Namespace.StartsWith("System"))
            {
                return value;
            }
            object obj = NewInstance(t);
            map[value] = obj;
            CopyFields(value, obj, map, depth);
            return obj;
        }

        static void CopyStructFields(object source, object boxedTarget, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in source.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                f.SetValue(boxedTarget, CopyValue(f.GetValue(source), map, depth + 1));
            }
        }

        sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();

            public new bool Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}

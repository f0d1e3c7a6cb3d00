// Stand-in for Unity's GameObject: a named node holding a Transform and components. Adding a
// component to an active object runs its Awake/OnEnable at once; SetActive and re-parenting send
// OnEnable/OnDisable as the object's activeInHierarchy changes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        internal bool m_DontDestroyOnLoad;
        Transform m_Transform;

        public GameObject()
            : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            tag = "Untagged";
            m_IsAsset = EngineLoop.s_AssetScope > 0;
            m_Transform = (Transform)NewInstance(typeof(Transform));
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            EngineLoop.Register(this);
        }

        public GameObject(string name, params Type[] components)
            : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when a tag that is not defined
        /// in the project is assigned.
        /// </summary>
        public string tag { get; set; }
        /// <summary>
        /// Any int is kept as the layer here, while Unity accepts only layers 0 to 31 and reports
        /// an error for others.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf || m_IsAsset || m_Destroyed)
                {
                    return false;
                }
                Transform parent = m_Transform.m_Parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public bool CompareTag(string tag)
        {
            // Plain string comparison, so a tag that is not defined just gives false here, while
            // Unity reports an error for a tag missing from the project's tag list.
            return this.tag == tag;
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            ChangeHierarchy(this, () => m_ActiveSelf = value);
        }

        // Runs a change that may alter activeInHierarchy below root, then sends OnEnable/OnDisable
        // (and a first Awake) to the objects whose state changed.
        internal static void ChangeHierarchy(GameObject root, Action change)
        {
            List<GameObject> tree = new List<GameObject>();
            root.Collect(tree, true);
            bool[] was = new bool[tree.Count];
            for (int i = 0; i < tree.Count; i++)
            {
                was[i] = tree[i].activeInHierarchy;
            }
            change();
            for (int i = 0; i < tree.Count; i++)
            {
                bool now = tree[i].activeInHierarchy;
                if (was[i] && !now)
                {
                    tree[i].DeactivateComponents();
                }
                else if (!was[i] && now)
                {
                    tree[i].ActivateComponents();
                }
            }
        }

        // Sends the first activation to a freshly built hierarchy (Instantiate).
        internal static void ActivateTree(GameObject root)
        {
            List<GameObject> tree = new List<GameObject>();
            root.Collect(tree, true);
            foreach (GameObject go in tree)
            {
                if (go.activeInHierarchy)
                {
                    go.ActivateComponents();
                }
            }
        }

        internal void Collect(List<GameObject> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            list.Add(this);
            foreach (Transform child in m_Transform.m_Children)
            {
                child.gameObject.Collect(list, includeInactive);
            }
        }

        void ActivateComponents()
        {
            foreach (Component c in m_Components.ToArray())
            {
                if (!activeInHierarchy)
                {
                    break;
                }
                if (!c.m_Destroyed)
                {
                    c.OnGameObjectActivated();
                }
            }
        }

        void DeactivateComponents()
        {
            foreach (Component c in m_Components.ToArray())
            {
                if (!c.m_Destroyed)
                {
                    c.OnGameObjectDeactivated();
                }
            }
        }

        internal void DestroyTree()
        {
            if (m_Destroyed)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            Collect(tree, true);
            foreach (GameObject go in tree)
            {
                if (go.activeInHierarchy)
                {
                    go.DeactivateComponents();
                }
            }
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    c.OnComponentDestroyed();
                }
            }
            m_Transform.Detach();
            foreach (GameObject go in tree)
            {
                go.m_Destroyed = true;
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                    EngineLoop.Unregister(c);
                }
                EngineLoop.Unregister(go);
            }
        }

        internal void RemoveComponent(Component c)
        {
            if (c.m_Destroyed || !m_Components.Contains(c))
            {
                return;
            }
            if (activeInHierarchy)
            {
                c.OnGameObjectDeactivated();
            }
            c.OnComponentDestroyed();
            m_Components.Remove(c);
            c.m_Destroyed = true;
            EngineLoop.Unregister(c);
        }

        internal void ReplaceTransform(Type type)
        {
            Transform old = m_Transform;
            Transform t = (Transform)NewInstance(type);
            t.m_GameObject = this;
            t.TakeOver(old);
            m_Components[0] = t;
            m_Transform = t;
            old.m_Destroyed = true;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (!componentType.IsAssignableFrom(m_Transform.GetType()))
                {
                    ReplaceTransform(componentType);
                }
                return m_Transform;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    if (needed != null && needed != componentType && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            Component c = (Component)NewInstance(componentType);
            if (c is MonoBehaviour)
            {
                // As Unity's serializer, a script's serialized strings, lists and classes start empty, not null.
                SerializedFields.Read(c, new Dictionary<string, object>(), null, true);
            }
            c.m_GameObject = this;
            m_Components.Add(c);
            EngineLoop.Register(c);
            if (activeInHierarchy)
            {
                c.OnGameObjectActivated();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        // Finds a component by its class name (without namespace), as Unity's string overload does.
        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
            {
                if (c.GetType().Name == type)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_Components)
            {
                if (c is T)
                {
                    results.Add((T)(object)c);
                }
            }
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                {
                    list.Add(c);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            List<GameObject> tree = new List<GameObject>();
            Collect(tree, includeInactive);
            foreach (GameObject go in tree)
            {
                Component c = go.GetComponent(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            GetComponentsInChildren(includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            GetComponentsInChildren(false, results);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            List<GameObject> tree = new List<GameObject>();
            Collect(tree, includeInactive);
            foreach (GameObject go in tree)
            {
                foreach (Component c in go.m_Components)
                {
                    if (c is T)
                    {
                        results.Add((T)(object)c);
                    }
                }
            }
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> list = new List<Component>();
            List<GameObject> tree = new List<GameObject>();
            Collect(tree, includeInactive);
            foreach (GameObject go in tree)
            {
                list.AddRange(go.GetComponents(type));
            }
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            return GetComponentInParent<T>(false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInParent(typeof(T), includeInactive);
        }

        public Component GetComponentInParent(Type type)
        {
            return GetComponentInParent(type, false);
        }

        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    Component c = t.gameObject.GetComponent(type);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string path = rooted ? name.Substring(1) : name;
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (go.name != first || !go.activeInHierarchy || rooted && go.m_Transform.m_Parent != null)
                {
                    continue;
                }
                if (slash < 0)
                {
                    return go;
                }
                Transform found = go.m_Transform.Find(path.Substring(slash + 1));
                if (found != null && found.gameObject.activeInHierarchy)
                {
                    return found.gameObject;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined simply finds nothing and gives null here, while Unity
            // throws a UnityException for it.
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            // A tag that is not defined gives an empty array here, while Unity throws a
            // UnityException for it.
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }

        // The engine part adds the primitive's mesh, renderer and collider (AddPrimitiveParts).
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            AddPrimitiveParts(go, type);
            return go;
        }

        static partial void AddPrimitiveParts(GameObject go, PrimitiveType type);
    }
}

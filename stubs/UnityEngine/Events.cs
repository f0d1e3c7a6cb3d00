// Stand-in for Unity's UnityEngine.Events: UnityEvent and UnityEvent<T0> keep their runtime
// listeners and call them in the order added on Invoke, as Unity does. A UnityEvent also keeps the
// calls set on it in the editor (a scene's or prefab's wiring): each names an object, a script on
// it and a public method without arguments or with one bool or int given with the call; Invoke
// runs them first, as Unity does.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    [System.Serializable]
    public class PersistentCall
    {
        public GameObject target;
        public string component = "";
        public string method = "";
        public string argument = "";
        public bool boolArgument;
        public int intArgument;

        internal void Invoke()
        {
            foreach (Component c in target.GetComponents<Component>())
            {
                if (c.GetType().Name != component && c.GetType().FullName != component)
                {
                    continue;
                }
                object[] args = argument == "bool" ? new object[] { boolArgument }
                    : argument == "int" ? new object[] { intArgument } : new object[0];
                System.Type[] types = System.Array.ConvertAll(args, a => a.GetType());
                MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public, null, types, null);
                m.Invoke(c, args);
                return;
            }
        }
    }

    [System.Serializable]
    public class UnityEvent
    {
        [SerializeField]
        List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        public void Invoke()
        {
            foreach (var call in m_PersistentCalls)
            {
                call.Invoke();
            }
            foreach (var call in calls.ToArray())
            {
                call();
            }
        }
    }

    [System.Serializable]
    public abstract class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (var call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}

// Stand-in for Unity's MonoBehaviour: the game's script base. Messages (Awake, OnEnable, Start,
// Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, ...) are found by name on the script's
// class or its bases, public or private, and called as Unity calls them; EngineLoop runs the
// per-frame ones, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public partial class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_EnableSent;

        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_Messages = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        internal static MethodInfo FindMessage(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo method;
            lock (s_Messages)
            {
                if (s_Messages.TryGetValue(key, out method))
                {
                    return method;
                }
            }
            for (Type t = type; t != null && method == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == 0 && !m.ContainsGenericParameters)
                    {
                        method = m;
                        break;
                    }
                }
            }
            lock (s_Messages)
            {
                s_Messages[key] = method;
            }
            return method;
        }

        // Calls a message if the script has it; exceptions are logged as Unity logs them.
        internal object Call(string name)
        {
            MethodInfo method = FindMessage(GetType(), name);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, this);
                return null;
            }
        }

        // Calls a message that takes one argument (OnTriggerEnter(Collider)) if the script has it.
        internal void Call(string name, object arg)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(GetType(), name + "(1)");
            MethodInfo method;
            lock (s_Messages)
            {
                if (!s_Messages.TryGetValue(key, out method))
                {
                    for (Type t = GetType(); t != null && method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        method = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                            m => m.Name == name && m.GetParameters().Length == 1);
                    }
                    s_Messages[key] = method;
                }
            }
            if (method == null || !method.GetParameters()[0].ParameterType.IsInstanceOfType(arg))
            {
                return;
            }
            try
            {
                method.Invoke(this, new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, this);
            }
        }

        internal override void OnGameObjectActivated()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                Call("Awake");
            }
            if (m_Enabled && !m_EnableSent && !m_Destroyed && gameObject.activeInHierarchy)
            {
                m_EnableSent = true;
                Call("OnEnable");
            }
        }

        internal override void OnGameObjectDeactivated()
        {
            if (m_EnableSent)
            {
                m_EnableSent = false;
                Call("OnDisable");
            }
            StopAllCoroutines();
        }

        internal override void OnEnabledChanged()
        {
            if (!m_Awoken || m_Destroyed || !gameObject.activeInHierarchy)
            {
                return;
            }
            if (m_Enabled && !m_EnableSent)
            {
                m_EnableSent = true;
                Call("OnEnable");
            }
            else if (!m_Enabled && m_EnableSent)
            {
                m_EnableSent = false;
                Call("OnDisable");
            }
        }

        internal override void OnComponentDestroyed()
        {
            if (m_Awoken)
            {
                Call("OnDestroy");
            }
            StopAllCoroutines();
            CancelInvoke();
        }

        // Start runs once, before the first Update, for an enabled script on an active object.
        internal void RunStart()
        {
            m_Started = true;
            IEnumerator routine = Call("Start") as IEnumerator;
            if (routine != null)
            {
                StartCoroutine(routine);
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            EngineLoop.s_Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            for (Type t = GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == methodName && m.GetParameters().Length == (value == null ? 0 : 1) && typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
                    {
                        IEnumerator routine = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
                        Coroutine coroutine = StartCoroutine(routine);
                        if (coroutine != null)
                        {
                            coroutine.m_MethodName = methodName;
                        }
                        return coroutine;
                    }
                }
            }
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in EngineLoop.s_Coroutines.ToArray())
            {
                if (c.m_Owner == this && c.m_Routine == routine)
                {
                    c.Stop();
                }
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this)
            {
                routine.Stop();
            }
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in EngineLoop.s_Coroutines.ToArray())
            {
                if (c.m_Owner == this && c.m_MethodName == methodName)
                {
                    c.Stop();
                }
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineLoop.s_Coroutines.ToArray())
            {
                if (c.m_Owner == this)
                {
                    c.Stop();
                }
            }
        }

        public void Invoke(string methodName, float time)
        {
            EngineLoop.s_Invokes.Add(new EngineLoop.PendingInvoke(this, methodName, Time.time + time, -1f));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            // The repeat rate is stored here without any check, unlike Unity, which throws a
            // UnityException when the rate is not zero but at most 0.00001.
            EngineLoop.s_Invokes.Add(new EngineLoop.PendingInvoke(this, methodName, Time.time + time, repeatRate));
        }

        public void CancelInvoke()
        {
            EngineLoop.s_Invokes.RemoveAll(i => i.owner == this);
        }

        public void CancelInvoke(string methodName)
        {
            EngineLoop.s_Invokes.RemoveAll(i => i.owner == this && i.method == methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}

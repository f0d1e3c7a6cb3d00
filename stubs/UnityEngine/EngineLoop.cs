// The stand-in's frame loop (not Unity API): the host calls EngineLoop.Tick(deltaTime) once per
// frame. A frame runs as Unity's player runs one: advance Time; Start for scripts not yet started;
// FixedUpdate steps, each followed by the physics step's trigger messages; Update; due Invokes;
// coroutines waiting for a frame or for seconds; LateUpdate; one OnGUI pass; objects whose Destroy
// is due; end-of-frame coroutines.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal sealed class PendingInvoke
        {
            public readonly MonoBehaviour owner;
            public readonly string method;
            public float time;
            public readonly float repeatRate;

            public PendingInvoke(MonoBehaviour owner, string method, float time, float repeatRate)
            {
                this.owner = owner;
                this.method = method;
                this.time = time;
                this.repeatRate = repeatRate;
            }
        }

        struct PendingDestroy
        {
            public Object target;
            public float time;
        }

        static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<PendingDestroy> s_Destroys = new List<PendingDestroy>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();

        // While above zero, new GameObjects are assets (prefabs): outside the scene, no messages.
        internal static int s_AssetScope;

        // Set by Application.Quit; the host stops its loop when it is true.
        public static bool QuitRequested { get; internal set; }

        internal static void Register(GameObject go)
        {
            if (!go.m_IsAsset)
            {
                s_GameObjects.Add(go);
            }
        }

        internal static void Register(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !c.gameObject.m_IsAsset)
            {
                s_Behaviours.Add(mb);
            }
            if (c is Collider && !c.gameObject.m_IsAsset)
            {
                Physics.s_Colliders.Add((Collider)c);
            }
        }

        internal static void Unregister(GameObject go)
        {
            s_GameObjects.Remove(go);
        }

        internal static void Unregister(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                s_Behaviours.Remove(mb);
            }
            if (c is Collider)
            {
                Physics.s_Colliders.Remove((Collider)c);
            }
        }

        internal static GameObject[] SceneObjects()
        {
            return s_GameObjects.ToArray();
        }

        internal static MonoBehaviour[] Behaviours()
        {
            return s_Behaviours.ToArray();
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_Destroys.Add(new PendingDestroy { target = obj, time = Time.time + delay });
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null)
            {
                go.DestroyTree();
            }
            else if (c != null)
            {
                if (c.gameObject != null)
                {
                    c.gameObject.RemoveComponent(c);
                }
                else
                {
                    c.m_Destroyed = true;
                }
            }
            else
            {
                obj.m_Destroyed = true;
                obj.OnObjectDestroyed();
            }
        }

        public static void Tick(float deltaTime)
        {
            Time.s_FrameCount++;
            Time.s_UnscaledDeltaTime = deltaTime;
            Time.s_UnscaledTime += deltaTime;
            // The frame's deltaTime is not capped here. Unity limits Time.deltaTime to
            // Time.maximumDeltaTime, which also bounds how many FixedUpdate steps one long frame
            // runs.
            Time.s_DeltaTime = deltaTime * Time.timeScale;
            Time.s_Time += Time.s_DeltaTime;
            Time.s_SmoothDeltaTime = Time.s_FrameCount == 1 ? Time.s_DeltaTime : Time.s_SmoothDeltaTime + (Time.s_DeltaTime - Time.s_SmoothDeltaTime) * 0.2f;

            RunStarts();
            while (Time.fixedDeltaTime > 0f && Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixedStep = true;
                try
                {
                    Send("FixedUpdate");
                    Physics.Step();
                }
                finally
                {
                    Time.s_InFixedStep = false;
                }
            }
            RunStarts();
            Send("Update");
            RunInvokes();
            ResumeCoroutines(Coroutine.Phase.Frame);
            Send("LateUpdate");
            GUILayout.BeginPass();
            Send("OnGUI");
            GUILayout.EndPass();
            RunDestroys();
            ResumeCoroutines(Coroutine.Phase.EndOfFrame);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.m_Started && mb.m_EnableSent && !mb.m_Destroyed)
                {
                    mb.RunStart();
                }
            }
        }

        static void Send(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.m_Started && mb.m_EnableSent && !mb.m_Destroyed)
                {
                    mb.Call(message);
                }
            }
        }

        // Sends a message to every live script on an active object (OnApplicationQuit and the like).
        internal static void SendToAll(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.m_Destroyed && mb.m_Awoken)
                {
                    mb.Call(message);
                }
            }
        }

        static void RunInvokes()
        {
            foreach (PendingInvoke invoke in s_Invokes.ToArray())
            {
                if (invoke.time > Time.time || !s_Invokes.Contains(invoke))
                {
                    continue;
                }
                if (invoke.repeatRate > 0f)
                {
                    invoke.time += invoke.repeatRate;
                }
                else
                {
                    s_Invokes.Remove(invoke);
                }
                if (invoke.owner.m_Destroyed)
                {
                    s_Invokes.Remove(invoke);
                    continue;
                }
                if (MonoBehaviour.FindMessage(invoke.owner.GetType(), invoke.method) == null)
                {
                    Debug.LogError("Trying to Invoke method: " + invoke.owner.GetType().Name + "." + invoke.method + " couldn't be called.");
                    continue;
                }
                invoke.owner.Call(invoke.method);
            }
        }

        static void ResumeCoroutines(Coroutine.Phase phase)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (!c.m_Done && c.m_Phase == phase && c.Ready)
                {
                    c.Step();
                }
            }
        }

        static void RunDestroys()
        {
            PendingDestroy[] due = s_Destroys.FindAll(d => d.time <= Time.time).ToArray();
            s_Destroys.RemoveAll(d => d.time <= Time.time);
            foreach (PendingDestroy d in due)
            {
                DestroyNow(d.target);
            }
        }
    }
}

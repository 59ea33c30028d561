// Stand-in for the Unity engine's player loop: world state, lifecycle messages, coroutines, timers, destruction.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        internal sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double due;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static Scene ActiveScene = new Scene("");
        internal static readonly Scene KeptScene = new Scene("DontDestroyOnLoad");
        internal static string pendingScene;
        internal static double clock;
        internal static int frame;
        internal static Action onUpdate;
        internal static bool quitRequested;
        private static bool inFrame;

        // Makes a detached hierarchy part of the running world (lifecycle is driven by the caller).
        internal static void Bring(GameObject go, Scene scene)
        {
            SetLive(go, true);
            SetScene(go, scene);
            if (go.transform.parent == null)
            {
                roots.Add(go);
            }
        }

        private static void SetLive(GameObject go, bool live)
        {
            go.live = live;
            foreach (Transform c in go.transform.children)
            {
                SetLive(c.gameObject, live);
            }
        }

        internal static void SetScene(GameObject go, Scene scene)
        {
            go.m_Scene = scene;
            foreach (Transform c in go.transform.children)
            {
                SetScene(c.gameObject, scene);
            }
        }

        internal static void Reparented(GameObject go, bool wasRoot)
        {
            Transform p = go.transform.parent;
            if (p == null)
            {
                roots.Add(go);
                return;
            }
            if (wasRoot)
            {
                roots.Remove(go);
            }
            SetScene(go, p.gameObject.m_Scene);
        }

        internal static int RootIndex(GameObject go) => roots.FindAll(r => r.m_Scene == go.m_Scene).IndexOf(go);

        internal static void RefreshTree(GameObject go)
        {
            RefreshObject(go);
            foreach (Transform c in go.transform.children.ToArray())
            {
                RefreshTree(c.gameObject);
            }
        }

        internal static void RefreshObject(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Refresh(mb);
                }
            }
        }

        // Brings one script to the state its object and flag ask for: Awake once, then OnEnable/OnDisable.
        internal static void Refresh(MonoBehaviour mb)
        {
            GameObject go = mb.m_GameObject;
            bool active = !mb.m_Destroyed && go.live && go.activeInHierarchy;
            if (active && !mb.awoken)
            {
                mb.awoken = true;
                behaviours.Add(mb);
                Send(mb, "Awake");
                active = !mb.m_Destroyed && go.live && go.activeInHierarchy;
            }
            bool want = active && mb.enabled;
            if (want && !mb.enabledAlive)
            {
                mb.enabledAlive = true;
                Send(mb, "OnEnable");
            }
            else if (!want && mb.enabledAlive)
            {
                mb.enabledAlive = false;
                Send(mb, "OnDisable");
            }
            if (!active)
            {
                StopCoroutines(co => co.owner == mb);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            lock (methods)
            {
                if (!methods.TryGetValue((type, name, parameters), out MethodInfo found))
                {
                    for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    {
                        foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (m.Name == name && m.GetParameters().Length == parameters && !m.IsGenericMethodDefinition)
                            {
                                found = m;
                                break;
                            }
                        }
                    }
                    methods[(type, name, parameters)] = found;
                }
                return found;
            }
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static object Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), message, args.Length);
            return m == null ? null : Call(mb, m, args.Length == 0 ? null : args);
        }

        internal static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.m_Destroyed && mb.enabledAlive)
                {
                    Send(mb, message, args);
                }
            }
        }

        internal static void DestroyLater(Object obj)
        {
            if (!pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
            {
                return;
            }
            if ((obj as GameObject ?? (obj as Component)?.m_GameObject)?.live == false)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            switch (obj)
            {
                case GameObject go:
                    if (go.live)
                    {
                        SetLive(go, false);
                        RefreshTree(go);
                    }
                    SendDestroy(go);
                    go.transform.m_Parent?.children.Remove(go.transform);
                    roots.Remove(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    c.m_Destroyed = true;
                    if (c is MonoBehaviour mb)
                    {
                        Refresh(mb);
                        if (mb.awoken)
                        {
                            Send(mb, "OnDestroy");
                        }
                    }
                    c.m_GameObject.components.Remove(c);
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        private static void SendDestroy(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component c in go.components.ToArray())
            {
                c.m_Destroyed = true;
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    Send(mb, "OnDestroy");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                SendDestroy(child.gameObject);
            }
        }

        // GameObject.Find: active objects only; a name, or a path of names (leading '/' = from a root).
        internal static GameObject Find(string path)
        {
            bool rooted = path.StartsWith("/");
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject r in roots.ToArray())
            {
                GameObject found = FindIn(r, parts, rooted);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static GameObject FindIn(GameObject go, string[] parts, bool rooted)
        {
            if (!go.m_Active || go.m_Destroyed)
            {
                return null;
            }
            if (go.name == parts[parts.Length - 1])
            {
                Transform t = go.transform;
                int i = parts.Length - 2;
                for (; i >= 0; i--)
                {
                    t = t.parent;
                    if (t == null || t.name != parts[i])
                    {
                        break;
                    }
                }
                if (i < 0 && (!rooted || t.parent == null))
                {
                    return go;
                }
            }
            foreach (Transform c in go.transform.children)
            {
                GameObject found = FindIn(c.gameObject, parts, rooted);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal static void StopCoroutines(Predicate<Coroutine> which)
        {
            foreach (Coroutine co in coroutines)
            {
                if (which(co))
                {
                    co.done = true;
                }
            }
        }

        // Runs a coroutine until it yields something to wait for; nested enumerators run at once.
        internal static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                        ResumeWaiters(co);
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitingFor = y;
                co.yieldFrame = inFrame ? frame : frame - 1;
                co.resumeAt = y is WaitForSeconds w ? clock + w.seconds : clock;
                return;
            }
        }

        // A coroutine that yielded this one goes on in the same frame, as in Unity.
        private static void ResumeWaiters(Coroutine finished)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && co.waitingFor == finished && Ready(co))
                {
                    Step(co);
                }
            }
        }

        private static bool Ready(Coroutine co)
        {
            if (co.owner.m_Destroyed || !co.owner.m_GameObject.activeInHierarchy)
            {
                co.done = true;
                return false;
            }
            if (frame <= co.yieldFrame)
            {
                return false;
            }
            try
            {
                switch (co.waitingFor)
                {
                    case WaitForEndOfFrame _:
                        return false;
                    case WaitForSeconds _:
                        return clock >= co.resumeAt - 1e-6;
                    case CustomYieldInstruction c:
                        return !c.keepWaiting;
                    case AsyncOperation a:
                        return a.isDone;
                    case Coroutine c:
                        return c.done;
                    default:
                        return true;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                co.done = true;
                return false;
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add(new Invocation { owner = owner, method = method, due = clock + time });
        }

        private static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToArray())
            {
                if (!invokes.Contains(inv))
                {
                    continue;
                }
                if (inv.owner.m_Destroyed)
                {
                    invokes.Remove(inv);
                    continue;
                }
                if (clock < inv.due - 1e-6)
                {
                    continue;
                }
                invokes.Remove(inv);
                MethodInfo m = FindMethod(inv.owner.GetType(), inv.method, 0);
                if (m == null)
                {
                    Debug.LogError($"Trying to Invoke method: {inv.owner.GetType().Name}.{inv.method} couldn't be called.");
                }
                else
                {
                    Call(inv.owner, m, null);
                }
            }
        }

        private static void Run(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void Frame()
        {
            inFrame = true;
            try
            {
                FrameSteps();
            }
            finally
            {
                inFrame = false;
            }
            // Time moves by the fixed UnityStandIn.Loop.FrameTime each frame, whatever time really
            // passed. Because of that, WaitForSeconds and Invoke delays come due after a set
            // number of frames. Unity advances its clock by the measured frame time instead.
            clock += UnityStandIn.Loop.FrameTime;
            frame++;
        }

        private static void FrameSteps()
        {
            for (int n = posted.Count; n > 0 && posted.TryDequeue(out Action a); n--)
            {
                Run(a);
            }
            Input.BeginFrame();
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.m_Destroyed && mb.enabledAlive && !mb.started)
                {
                    mb.started = true;
                    if (Send(mb, "Start") is IEnumerator routine && mb.m_GameObject.activeInHierarchy)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.m_Destroyed && mb.enabledAlive && mb.started)
                {
                    Send(mb, "Update");
                }
            }
            RunInvokes();
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && Ready(co))
                {
                    Step(co);
                }
            }
            if (onUpdate != null)
            {
                Run(onUpdate);
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                // Coroutines waiting for WaitForEndOfFrame resume right after the update
                // callbacks, with no rendering in between. In Unity they resume after the frame
                // has been drawn.
                if (!co.done && co.waitingFor is WaitForEndOfFrame && !co.owner.m_Destroyed && co.owner.m_GameObject.activeInHierarchy)
                {
                    Step(co);
                }
            }
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch)
                {
                    DestroyNow(o);
                }
            }
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadSceneNow(name);
            }
            Input.EndFrame();
            coroutines.RemoveAll(co => co.done);
            behaviours.RemoveAll(mb => mb.m_Destroyed);
        }

        internal static void LoadSceneNow(string name)
        {
            Views.BuildScene(name, () =>
            {
                Scene old = ActiveScene;
                foreach (GameObject r in roots.ToArray())
                {
                    if (r.m_Scene != KeptScene)
                    {
                        DestroyNow(r);
                    }
                }
                old.data.loaded = false;
                ActiveScene = new Scene(name);
                SceneManager.RaiseUnloaded(old);
            });
            SceneManager.RaiseLoaded(ActiveScene);
        }

        internal static void Reset()
        {
            foreach (GameObject r in roots.ToArray())
            {
                DestroyNow(r);
            }
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            while (posted.TryDequeue(out _))
            {
            }
            pendingScene = null;
            ActiveScene = new Scene("");
            clock = 0;
            frame = 0;
            onUpdate = null;
            quitRequested = false;
            SceneManager.ClearEvents();
            Application.ClearEvents();
            Debug.unityLogger.logEnabled = true;
            Screen.Reset();
            Views.ClearCache();
            UnityStandIn.Device.Clear();
        }
    }
}

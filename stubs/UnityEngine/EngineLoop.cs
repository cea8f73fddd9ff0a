// Stand-in for the Unity engine: the player loop that the engine runs frame after frame (Start,
// FixedUpdate, Update, coroutines, Invoke, LateUpdate, OnGUI, end of frame, Destroy), driven by the Host one
// Step() a frame. Not Unity API: the host program calls it where Unity's own player would run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const int FramesPerSecond = 30;

        static readonly List<GameObject> s_roots = new List<GameObject>();
        static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        static readonly Queue<Action> s_mainThread = new Queue<Action>();

        /// <summary>True while Resources builds a prefab: objects made then are assets, outside the scene.</summary>
        internal static bool LoadingAsset;

        class Invocation
        {
            public MonoBehaviour Owner;
            public string Method;
            public float At;
            public float Repeat;
        }

        // ---- the frame ----

        /// <summary>Runs one frame of the engine.</summary>
        public static void Step()
        {
            RunMainThreadActions();
            foreach (Behaviour b in s_behaviours.ToArray())
            {
                if (!b.m_startCalled && b.m_enabledCalled && Live(b))
                {
                    b.m_startCalled = true;
                    object r = Call(b, "Start");
                    IEnumerator routine = r as IEnumerator;
                    if (routine != null && b is MonoBehaviour)
                        StartCoroutine((MonoBehaviour)b, routine, "Start");
                }
            }
            // FixedUpdate runs exactly once per Step, and FixedUpdate-phase coroutines resume
            // right after it. Unity runs it zero or more times in a frame so that it keeps a fixed
            // timestep apart from the frame rate.
            CallAll("FixedUpdate");
            ResumeCoroutines(Phase.FixedUpdate);
            CallAll("Update");
            ResumeCoroutines(Phase.Update);
            RunInvokes();
            CallAll("LateUpdate");
            // OnGUI is called once per frame with no GUI event behind it. Unity calls it once for
            // each GUI event, such as layout and repaint, so usually more than once a frame.
            CallAll("OnGUI");
            ResumeCoroutines(Phase.EndOfFrame);
            // Objects whose Destroy time has come go away only here, after OnGUI and end-of-frame
            // coroutines have run, so those still see them. Unity removes them before rendering,
            // which comes ahead of OnGUI and WaitForEndOfFrame.
            RunDestroys(false);
            Input.EndFrame();
            Time.Advance();
        }

        /// <summary>Runs the frames the given simulated seconds take.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds * FramesPerSecond);
            for (int i = 0; i < frames; i++)
                Step();
        }

        /// <summary>Work that other threads hand to the main thread; it runs at the start of the next frame.</summary>
        public static void RunOnMainThread(Action action)
        {
            lock (s_mainThread)
                s_mainThread.Enqueue(action);
        }

        static void RunMainThreadActions()
        {
            while (true)
            {
                Action a;
                lock (s_mainThread)
                {
                    if (s_mainThread.Count == 0)
                        return;
                    a = s_mainThread.Dequeue();
                }
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        /// <summary>Empties the scene and starts time again from zero (for a new start in the same process).</summary>
        public static void Reset()
        {
            foreach (GameObject root in s_roots.ToArray())
                root.DestroyNow();
            s_roots.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroys.Clear();
            lock (s_mainThread)
                s_mainThread.Clear();
            Input.Clear();
            Time.Restart();
        }

        public static IList<GameObject> SceneRoots()
        {
            return s_roots.ToArray();
        }

        internal static void AddRoot(GameObject go)
        {
            if (!s_roots.Contains(go))
                s_roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            s_roots.Remove(go);
        }

        static bool Live(Behaviour b)
        {
            return !b.m_destroyed && b.m_enabled && b.m_gameObject != null && b.m_gameObject.activeInHierarchy;
        }

        static void CallAll(string method)
        {
            foreach (Behaviour b in s_behaviours.ToArray())
            {
                if (b.m_startCalled && Live(b))
                    Call(b, method);
            }
        }

        // ---- lifecycle calls ----

        internal static void Awaken(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null)
                return;
            if (!b.m_awakeCalled)
            {
                b.m_awakeCalled = true;
                s_behaviours.Add(b);
                Call(b, "Awake");
            }
            if (b.m_enabled && !b.m_enabledCalled && !b.m_destroyed && b.m_gameObject.activeInHierarchy)
                Enable(b);
        }

        internal static void Enable(Behaviour b)
        {
            if (b.m_enabledCalled)
                return;
            b.m_enabledCalled = true;
            Call(b, "OnEnable");
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.m_enabledCalled)
                return;
            b.m_enabledCalled = false;
            Call(b, "OnDisable");
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb != null && (mb.m_gameObject == null || !mb.m_gameObject.activeInHierarchy || mb.m_destroyed))
            {
                StopCoroutines(mb, co => true);
                CancelInvoke(mb, null);
            }
        }

        internal static void Unregister(Behaviour b)
        {
            s_behaviours.Remove(b);
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb != null)
            {
                StopCoroutines(mb, co => true);
                CancelInvoke(mb, null);
            }
        }

        /// <summary>Calls an engine message (Awake, Update, ...) if the component's class has it; an exception
        /// is logged and the frame goes on, as in Unity.</summary>
        internal static object Call(Component c, string method)
        {
            MethodInfo m = FindMethod(c.GetType(), method, 0);
            if (m == null)
                return null;
            try
            {
                return m.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static bool InvokeMessage(Component c, string method, object value)
        {
            MethodInfo m = FindMethod(c.GetType(), method, 1) ?? FindMethod(c.GetType(), method, 0);
            if (m == null)
                return false;
            try
            {
                object r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
                IEnumerator routine = r as IEnumerator;
                if (routine != null && c is MonoBehaviour)
                    StartCoroutine((MonoBehaviour)c, routine, method);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                // A value the method does not take (a float for an int): Unity logs the failed call and goes on.
                Debug.LogError("Failed to call function " + method + " of class " + c.GetType().Name + ": " + e.Message);
            }
            return true;
        }

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            string key = type.AssemblyQualifiedName + "|" + name + "|" + parameterCount;
            MethodInfo found;
            lock (s_methods)
            {
                if (s_methods.TryGetValue(key, out found))
                    return found;
            }
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                    break;
            }
            lock (s_methods)
                s_methods[key] = found;
            return found;
        }

        /// <summary>Sends OnApplicationPause(paused) to every live MonoBehaviour.</summary>
        public static void SendApplicationPause(bool paused)
        {
            foreach (Behaviour b in s_behaviours.ToArray())
            {
                if (Live(b))
                    InvokeMessage(b, "OnApplicationPause", paused);
            }
        }

        public static void SendApplicationQuit()
        {
            foreach (Behaviour b in s_behaviours.ToArray())
            {
                if (Live(b))
                    Call(b, "OnApplicationQuit");
            }
        }

        // ---- coroutines ----

        internal enum Phase
        {
            Now,
            FixedUpdate,
            Update,
            EndOfFrame,
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine(owner, routine, methodName);
            s_coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.Owner == owner && match(c))
                    Finish(c);
            }
        }

        static void Finish(Coroutine c)
        {
            c.Done = true;
            s_coroutines.Remove(c);
        }

        static void ResumeCoroutines(Phase phase)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.Done)
                    continue;
                if (c.Owner.m_destroyed || c.Owner.m_gameObject == null || !c.Owner.m_gameObject.activeInHierarchy)
                {
                    Finish(c);
                    continue;
                }
                if (Ready(c, phase))
                    Advance(c);
            }
        }

        static bool Ready(Coroutine c, Phase phase)
        {
            object w = c.WaitObject;
            if (w == null)
            {
                // "yield return null" and WaitForFixedUpdate resume in the next frame; WaitForEndOfFrame at the
                // end of this one.
                if (c.Wait != phase)
                    return false;
                return phase == Phase.EndOfFrame || c.YieldedFrame < Time.frameCount;
            }
            if (phase != Phase.Update)
                return false;
            WaitForSeconds ws = w as WaitForSeconds;
            if (ws != null)
                return c.YieldedFrame < Time.frameCount && Time.time >= c.ResumeAt;
            Coroutine other = w as Coroutine;
            if (other != null)
                return other.Done;
            AsyncOperation op = w as AsyncOperation;
            if (op != null)
                return op.isDone;
            return true;
        }

        /// <summary>Steps a coroutine until it yields something to wait for, or ends.</summary>
        static void Advance(Coroutine c)
        {
            while (!c.Done)
            {
                IEnumerator top = c.Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(c);
                    return;
                }
                if (!more)
                {
                    c.Stack.Pop();
                    if (c.Stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                c.WaitObject = null;
                c.YieldedFrame = Time.frameCount;
                if (y == null)
                {
                    c.Wait = Phase.Update;
                    return;
                }
                if (y is WaitForFixedUpdate)
                {
                    c.Wait = Phase.FixedUpdate;
                    return;
                }
                if (y is WaitForEndOfFrame)
                {
                    c.Wait = Phase.EndOfFrame;
                    return;
                }
                if (y is WaitForSeconds)
                {
                    c.WaitObject = y;
                    c.ResumeAt = Time.time + ((WaitForSeconds)y).m_Seconds;
                    return;
                }
                if (y is Coroutine)
                {
                    if (((Coroutine)y).Done)
                        continue;
                    c.WaitObject = y;
                    return;
                }
                if (y is AsyncOperation)
                {
                    if (((AsyncOperation)y).isDone)
                    {
                        c.Wait = Phase.Update;
                        return;
                    }
                    c.WaitObject = y;
                    return;
                }
                IEnumerator nested = y as IEnumerator;
                if (nested != null)
                {
                    c.Stack.Push(nested);
                    continue;
                }
                c.Wait = Phase.Update;
                return;
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_invokes.Add(new Invocation { Owner = owner, Method = method, At = Time.time + time, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_invokes.RemoveAll(i => i.Owner == owner && (method == null || i.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_invokes.Exists(i => i.Owner == owner && (method == null || i.Method == method));
        }

        static void RunInvokes()
        {
            foreach (Invocation i in s_invokes.ToArray())
            {
                if (Time.time < i.At || !s_invokes.Contains(i))
                    continue;
                if (i.Repeat > 0f)
                    i.At += i.Repeat;
                else
                    s_invokes.Remove(i);
                if (!i.Owner.m_destroyed && i.Owner.m_gameObject != null && i.Owner.m_gameObject.activeInHierarchy)
                    Call(i.Owner, i.Method);
            }
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        static void RunDestroys(bool all)
        {
            foreach (KeyValuePair<Object, float> d in s_destroys.ToArray())
            {
                if (!all && d.Value > Time.time)
                    continue;
                s_destroys.Remove(d);
                if (Object.IsAlive(d.Key))
                    d.Key.DestroyNow();
            }
        }
    }
}

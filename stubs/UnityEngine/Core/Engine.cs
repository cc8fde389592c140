// Stand-in for the Unity player loop: frames, life cycle by reflection, destroy queue (the engine does not run here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    // What the Player and the tests drive: one Frame() is 1/30 s of game time.
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;
        public const float FixedStep = 0.02f;

        /// <summary>Output line sink (Debug.Log, Application.OpenURL/Quit, exceptions).</summary>
        public static Action<string> Log = Console.WriteLine;
        /// <summary>Every exception thrown by a life-cycle method, coroutine, Invoke or trigger message (each is also logged).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>Folder that Resources.Load reads (path + ".json").</summary>
        public static string AssetRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static bool QuitRequested { get; internal set; }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static int frame, fixedSteps;
        internal static bool inFixed;
        internal static double time => frame / 30.0;
        [ThreadStatic] internal static GameObject constructing;
        static readonly List<Component> pendingStart = new List<Component>();
        static readonly List<Component> updaters = new List<Component>(), lateUpdaters = new List<Component>(),
            fixedUpdaters = new List<Component>(), awoken = new List<Component>();
        static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
        static bool quitSent;

        // ---- public driving API ----
        /// <summary>Destroys every scene object without callbacks, resets time, reloads PlayerPrefs, clears asset caches.</summary>
        public static void Reset()
        {
            foreach (var r in roots.ToArray()) foreach (var go in Walk(r, true)) Kill(go);
            roots.Clear(); pendingStart.Clear(); updaters.Clear(); lateUpdaters.Clear(); fixedUpdaters.Clear(); awoken.Clear();
            destroyQueue.Clear(); Scheduler.Clear(); Errors.Clear();
            frame = 0; fixedSteps = 0; inFixed = false; quitSent = false; QuitRequested = false;
            Debug.unityLogger.logEnabled = true;
            Resources.ClearCache();
            PlayerPrefs.Reload();
        }

        public static void Frame()
        {
            frame++;
            RunStarts();
            for (int due = (int)Math.Floor(time / FixedStep + 1e-6); fixedSteps < due; fixedSteps++)
            {
                inFixed = true;
                try { Each(fixedUpdaters, m => m.FixedUpdate); Physics2D.Step(); }
                finally { inFixed = false; }
            }
            Each(updaters, m => m.Update);
            Scheduler.Tick();
            Each(lateUpdaters, m => m.LateUpdate);
            ProcessDestroyQueue();
            Input.EndFrame();
        }

        /// <summary>Runs frames for that many game seconds (stops early once a quit was requested).</summary>
        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds * 30.0 - 1e-4);
            for (int i = 0; i < n && !QuitRequested; i++) Frame();
        }

        /// <summary>Sends OnApplicationQuit to every scene component, saves PlayerPrefs, sets QuitRequested.</summary>
        public static void Quit()
        {
            if (!quitSent)
            {
                quitSent = true;
                foreach (var c in awoken.ToArray())
                    if (!c.destroyed && MessageMethodsOf(c).OnApplicationQuit is MethodInfo m) Call(c, m);
                PlayerPrefs.Save();
            }
            QuitRequested = true;
        }

        /// <summary>Sends OnApplicationPause(paused) to every scene component.</summary>
        public static void Pause(bool paused)
        {
            foreach (var c in awoken.ToArray())
                if (!c.destroyed && MessageMethodsOf(c).OnApplicationPause is MethodInfo m) Call(c, m, new object[] { paused });
        }

        // ---- life cycle ----
        internal sealed class MessageMethods
        {
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationQuit, OnApplicationPause;
        }
        static readonly Dictionary<Type, MessageMethods> messageMethods = new Dictionary<Type, MessageMethods>();
        internal static MessageMethods MessageMethodsOf(Component c)
        {
            var t = c.GetType();
            if (messageMethods.TryGetValue(t, out var m)) return m;
            MethodInfo F(string n) => FindMethod(t, n, 0);
            return messageMethods[t] = new MessageMethods
            {
                Awake = F("Awake"), OnEnable = F("OnEnable"), Start = F("Start"), Update = F("Update"),
                LateUpdate = F("LateUpdate"), FixedUpdate = F("FixedUpdate"), OnDisable = F("OnDisable"),
                OnDestroy = F("OnDestroy"), OnApplicationQuit = F("OnApplicationQuit"),
                OnApplicationPause = FindMethod(t, "OnApplicationPause", 1),
            };
        }

        // Most-derived instance method of that name with that many parameters, any access, declared below UnityEngine.Object.
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var m in t.GetMethods(flags))
                    if (m.Name == name && !m.IsGenericMethodDefinition && !m.IsAbstract && m.GetParameters().Length == paramCount) return m;
            return null;
        }

        internal static void Call(Component c, MethodInfo m, object[] args = null)
        {
            // The return value is dropped, so a message method declared as an IEnumerator never
            // runs its body here. This includes a Start that Unity would run as a coroutine.
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }
        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Log($"Exception: {e.GetType().Name}: {e.Message}{FirstFrame(e)}");
        }
        static string FirstFrame(Exception e) => " (" + e.StackTrace.Split('\n')[0].Trim() + ")";

        internal static Component NewComponent(Type t, GameObject g)
        {
            var prev = constructing;
            constructing = g;
            try { return (Component)Activator.CreateInstance(t, true); }
            finally { constructing = prev; }
        }

        static bool IsEnabled(Component c) => c is not Behaviour b || b.enabled;

        // Awake (once) and OnEnable for a component whose object is live in the scene.
        internal static void ActivateComponent(Component c)
        {
            if (!c.go.Live) return;
            var m = MessageMethodsOf(c);
            if (!c.awoken)
            {
                c.awoken = true;
                awoken.Add(c); pendingStart.Add(c);
                if (m.Update != null) updaters.Add(c);
                if (m.LateUpdate != null) lateUpdaters.Add(c);
                if (m.FixedUpdate != null) fixedUpdaters.Add(c);
                if (m.Awake != null) Call(c, m.Awake);
                if (!c.go.Live) return;      // Awake may deactivate its object
            }
            if (IsEnabled(c) && !c.enabledCalled)
            {
                c.enabledCalled = true;
                if (m.OnEnable != null) Call(c, m.OnEnable);
            }
        }
        static void DisableComponent(Component c)
        {
            if (!c.enabledCalled) return;
            c.enabledCalled = false;
            if (MessageMethodsOf(c).OnDisable is MethodInfo m) Call(c, m);
        }

        // The object just became live: every live object of its subtree wakes up, parents first.
        internal static void Activate(GameObject go)
        {
            if (!go.Live) return;
            foreach (var c in go.comps.ToArray()) ActivateComponent(c);
            foreach (var t in go.tr.children.ToArray()) if (t.go.selfActive) Activate(t.go);
        }
        // The object is no longer live: OnDisable on its previously live subtree, coroutines stop.
        internal static void Deactivate(GameObject go)
        {
            foreach (var t in go.tr.children.ToArray()) if (t.go.selfActive) Deactivate(t.go);
            foreach (var c in go.comps.ToArray())
            {
                DisableComponent(c);
                if (c is MonoBehaviour mb) Scheduler.Stop(mb, _ => true);
            }
        }
        internal static void EnabledChanged(Behaviour b)
        {
            if (b.destroyed || !b.awoken || !b.go.Live) return;
            if (b.enabled) ActivateComponent(b); else DisableComponent(b);
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10 && pendingStart.Count > 0; pass++)
            {
                bool any = false;
                foreach (var c in pendingStart.ToArray())
                {
                    if (c.destroyed || c.started) { pendingStart.Remove(c); continue; }
                    if (!c.go.Live || !IsEnabled(c)) continue;
                    c.started = true; any = true;
                    pendingStart.Remove(c);
                    if (MessageMethodsOf(c).Start is MethodInfo m) Call(c, m);
                }
                if (!any) break;
            }
        }

        static void Each(List<Component> list, Func<MessageMethods, MethodInfo> pick)
        {
            list.RemoveAll(c => c.destroyed);
            foreach (var c in list.ToArray())
                if (c.started && IsEnabled(c) && c.go.Live) Call(c, pick(MessageMethodsOf(c)));
        }

        // Pre-order walk of a subtree; without includeInactive, inactive objects and their subtrees are skipped.
        internal static IEnumerable<GameObject> Walk(GameObject go, bool includeInactive)
        {
            if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) yield break;
            var stack = new Stack<Transform>();
            stack.Push(go.tr);
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                if (!includeInactive && !t.go.selfActive) continue;
                yield return t.go;
                for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
            }
        }

        // ---- destruction ----
        internal static void QueueDestroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed) return;
            destroyQueue.Add((obj, t <= 0f ? double.MinValue : time + t - 1e-6));
        }
        static void ProcessDestroyQueue()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var due = destroyQueue.FindAll(d => d.due <= time);
                if (due.Count == 0) break;
                destroyQueue.RemoveAll(d => d.due <= time);
                foreach (var d in due) DestroyNow(d.obj);
            }
        }

        // The game destroys GameObjects and components.
        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.Live) Deactivate(go);
                foreach (var g in Walk(go, true))
                    foreach (var c in g.comps.ToArray()) CallOnDestroy(c);
                foreach (var g in Walk(go, true)) Kill(g);
                go.tr.Detach();
            }
            else
            {
                var c = (Component)obj;
                DisableComponent(c);
                CallOnDestroy(c);
                Kill(c);
                c.go.comps.Remove(c);
            }
        }
        static void CallOnDestroy(Component c)
        {
            if (c.destroyCalled || !c.awoken) return;
            c.destroyCalled = true;
            if (MessageMethodsOf(c).OnDestroy is MethodInfo m) Call(c, m);
        }
        static void Kill(GameObject g)
        {
            foreach (var c in g.comps) Kill(c);
            g.destroyed = true;
        }
        static void Kill(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb) Scheduler.Stop(mb, _ => true);
        }
    }
}

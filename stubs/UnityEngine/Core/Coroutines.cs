// Stand-in for Unity's coroutines, yield instructions and Invoke timers (the engine does not run here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    // Runs as a nested step of the coroutine until keepWaiting is false.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string method;               // set when started by name
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double until;
        internal bool done;
        internal List<Coroutine> waiters;
        internal Coroutine() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress => isDone ? 1f : 0f;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal static AsyncOperation Done() { var op = new AsyncOperation(); op.Finish(); return op; }
        internal void Finish() { if (isDone) return; isDone = true; completed?.Invoke(this); }
    }

    internal static class Scheduler
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        sealed class Timer { public MonoBehaviour owner; public string method; public double due; public float repeat; public bool cancelled; }
        static readonly List<Timer> timers = new List<Timer>();

        internal static void Clear() { foreach (var c in running) c.done = true; running.Clear(); timers.Clear(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (owner.destroyed || !owner.gameObject.Live)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, method = method, routine = routine };
            co.stack.Push(routine);
            running.Add(co);
            Step(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (var c in running) if (c.owner == (object)owner && !c.done && which(c)) c.done = true;
        }

        // Advances until the next yield that has to wait.
        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Engine.Report(e); Finish(co); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator inner) { co.stack.Push(inner); continue; }
                if (y is Coroutine other)
                {
                    if (other.done) continue;
                    (other.waiters ??= new List<Coroutine>()).Add(co);
                }
                co.wait = y;
                if (y is WaitForSeconds w) co.until = Engine.time + w.seconds - 1e-6;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            if (co.waiters == null) return;
            foreach (var w in co.waiters.ToArray())
                if (!w.done && w.wait == co) { w.wait = null; Step(w); }
        }

        static bool Ready(Coroutine co) => co.wait switch
        {
            WaitForSeconds _ => Engine.time >= co.until,
            Coroutine c => c.done,
            AsyncOperation a => a.isDone,
            _ => true,
        };

        // Called once per frame after Update: resumes due coroutines, then fires due Invokes.
        internal static void Tick()
        {
            foreach (var co in running.ToArray())
                if (!co.done && Ready(co)) Step(co);
            running.RemoveAll(c => c.done);

            foreach (var t in timers.ToArray())
            {
                if (t.cancelled || t.due > Engine.time) continue;
                if (t.owner.destroyed) { t.cancelled = true; continue; }
                if (t.repeat > 0f) t.due += t.repeat; else t.cancelled = true;
                var m = Engine.FindMethod(t.owner.GetType(), t.method, 0);
                if (m == null) Debug.LogError($"Trying to Invoke method: {t.owner.GetType().Name}.{t.method} couldn't be called.");
                else Engine.Call(t.owner, m);
            }
            timers.RemoveAll(t => t.cancelled);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            if (owner.destroyed) return;
            timers.Add(new Timer { owner = owner, method = method, due = Engine.time + Math.Max(0f, delay) - 1e-6, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (var t in timers) if (t.owner == (object)owner && (method == null || t.method == method)) t.cancelled = true;
        }
        internal static bool IsInvoking(MonoBehaviour owner, string method) =>
            timers.Exists(t => !t.cancelled && t.owner == (object)owner && (method == null || t.method == method));
    }
}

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
    /// <summary>
    /// WaitForEndOfFrame has no timing of its own in this stub: like a null yield, it resumes at
    /// the first Scheduler.Tick that checks it, which runs after Update and before LateUpdate.
    /// Unity instead resumes it at the end of the frame, after rendering.
    /// </summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string method;               // set when started by name
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double until;
        internal bool done;
        internal List<Coroutine> waiters;
        internal Coroutine() { }
    }

    // SceneManager loads at once: an operation is done when it is made.
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone => true;
    }

    internal static class Scheduler
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        sealed class Timer { public MonoBehaviour owner; public string method; public double due; }
        static readonly List<Timer> timers = new List<Timer>();

        internal static void Clear() { foreach (var c in running) c.done = true; running.Clear(); timers.Clear(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (owner.destroyed || !owner.gameObject.Live)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, method = method };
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
                if (t.due > Engine.time) continue;
                timers.Remove(t);
                if (t.owner.destroyed) continue;
                var m = Engine.FindMethod(t.owner.GetType(), t.method, 0);
                if (m == null) Debug.LogError($"Trying to Invoke method: {t.owner.GetType().Name}.{t.method} couldn't be called.");
                else Engine.Call(t.owner, m);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            timers.Add(new Timer { owner = owner, method = method, due = Engine.time + Math.Max(0f, delay) - 1e-6 });
        }
    }
}

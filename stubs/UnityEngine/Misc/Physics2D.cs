// Stand-in for Unity's 2D physics: Physics2D, Collider2D, BoxCollider2D, Rigidbody2D, RaycastHit2D (the engine does not run here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    /// <summary>A collider is an axis-aligned world rectangle (rotation is ignored).</summary>
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;

        protected Collider2D() => Physics2D.colliders.Add(this);

        internal abstract (Vector2 min, Vector2 max) WorldRect();
    }

    /// <summary>size in local units, scaled by the transform; left at (0,0) it takes the RectTransform's size.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;

        internal override (Vector2 min, Vector2 max) WorldRect()
        {
            Vector2 s = size;
            if (s.x == 0 || s.y == 0) s = ((RectTransform)transform).sizeDelta;
            Vector3 c = transform.position;
            Vector3 scale = transform.lossyScale;
            var half = new Vector2(Mathf.Abs(s.x * scale.x) / 2, Mathf.Abs(s.y * scale.y) / 2);
            return (new Vector2(c.x - half.x, c.y - half.y), new Vector2(c.x + half.x, c.y + half.y));
        }
    }

    /// <summary>velocity moves the transform (world position) every physics step unless Static;
    /// no gravity (gravityScale is only stored), no collisions.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;

        public Rigidbody2D() => Physics2D.bodies.Add(this);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        static readonly Dictionary<(int, int), (Collider2D a, Collider2D b)> touching = new();
        internal static readonly Registry<Collider2D> colliders = new();
        internal static readonly Registry<Rigidbody2D> bodies = new();

        /// <summary>Every instance made so far (weakly held), so a step need not walk the scene.</summary>
        internal sealed class Registry<T> where T : Component
        {
            readonly List<WeakReference<T>> all = new();
            public void Add(T item) => all.Add(new WeakReference<T>(item));
            /// <summary>Live scene instances in creation order; destroyed or collected ones are dropped.</summary>
            public List<T> Live()
            {
                var result = new List<T>();
                all.RemoveAll(w =>
                {
                    if (!w.TryGetTarget(out var c) || c.destroyed) return true;
                    if (c.go.Live) result.Add(c);
                    return false;
                });
                return result;
            }
        }

        /// <summary>
        /// A point query: the first enabled, active collider (scene order) whose rectangle holds
        /// origin. The direction is not followed (the game only casts zero-length rays).
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.enabled) continue;
                var (min, max) = c.WorldRect();
                if (origin.x >= min.x && origin.x <= max.x && origin.y >= min.y && origin.y <= max.y)
                    return new RaycastHit2D { collider = c };
            }
            return default;
        }

        /// <summary>
        /// Called by the core after every FixedUpdate step: moves the Rigidbody2Ds, then sends
        /// OnTriggerEnter2D/OnTriggerExit2D(other) to both objects of every pair of live colliders,
        /// at least one a trigger, whose rectangles start/stop overlapping (also when one of them is
        /// disabled, deactivated or destroyed).
        /// </summary>
        internal static void Step()
        {
            foreach (var body in bodies.Live())
                if (body.bodyType != RigidbodyType2D.Static && (body.velocity.x != 0 || body.velocity.y != 0))
                    body.transform.position += new Vector3(body.velocity.x * Engine.FixedStep, body.velocity.y * Engine.FixedStep, 0);

            var live = new List<(Collider2D c, Vector2 min, Vector2 max)>();
            foreach (var c in colliders.Live())
                if (c.enabled) { var (min, max) = c.WorldRect(); live.Add((c, min, max)); }

            var now = new Dictionary<(int, int), (Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    var (a, amin, amax) = live[i];
                    var (b, bmin, bmax) = live[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (amin.x > bmax.x || bmin.x > amax.x || amin.y > bmax.y || bmin.y > amax.y) continue;
                    now[a.id < b.id ? (a.id, b.id) : (b.id, a.id)] = (a, b);
                }

            var ended = new List<(Collider2D, Collider2D)>();
            foreach (var kv in touching) if (!now.ContainsKey(kv.Key)) ended.Add(kv.Value);
            var started = new List<(Collider2D, Collider2D)>();
            foreach (var kv in now) if (!touching.ContainsKey(kv.Key)) started.Add(kv.Value);
            touching.Clear();
            foreach (var kv in now) touching[kv.Key] = kv.Value;

            foreach (var (a, b) in ended) { Send(a, "OnTriggerExit2D", b); Send(b, "OnTriggerExit2D", a); }
            foreach (var (a, b) in started) { Send(a, "OnTriggerEnter2D", b); Send(b, "OnTriggerEnter2D", a); }
        }

        // The message goes to every script on the object that has that method (with one parameter).
        static void Send(Collider2D to, string message, Collider2D other)
        {
            if (to == null || !to.gameObject.activeInHierarchy) return;
            foreach (var c in to.gameObject.comps.ToArray())
                if (c is MonoBehaviour && !c.destroyed && Engine.FindMethod(c.GetType(), message, 1) is { } m)
                    Engine.Call(c, m, new object[] { other });
        }
    }
}

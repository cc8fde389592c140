// Stand-in for Unity's 2D physics: Physics2D, Collider2D, BoxCollider2D, Rigidbody2D, RaycastHit2D (the engine does not run here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    /// <summary>A collider is an axis-aligned world rectangle (rotation is ignored).</summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Collider2D() => Physics2D.colliders.Add(this);

        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        /// <summary>World rectangle (min, max); none for a plain Collider2D.</summary>
        internal virtual bool WorldRect(out Vector2 min, out Vector2 max) { min = max = Vector2.zero; return false; }

        public bool OverlapPoint(Vector2 point) =>
            WorldRect(out var min, out var max) && point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y;

        internal bool Live => enabled && go != null && go.Live;
    }

    /// <summary>size in local units, scaled by the transform; left at (0,0) it takes the RectTransform's size.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size;

        internal override bool WorldRect(out Vector2 min, out Vector2 max)
        {
            Vector2 s = size;
            if ((s.x == 0 || s.y == 0) && transform is RectTransform rt) s = rt.sizeDelta;
            Vector3 c = transform.TransformPoint(new Vector3(offset.x, offset.y, 0));
            Vector3 scale = transform.lossyScale;
            var half = new Vector2(Mathf.Abs(s.x * scale.x) / 2, Mathf.Abs(s.y * scale.y) / 2);
            min = new Vector2(c.x - half.x, c.y - half.y);
            max = new Vector2(c.x + half.x, c.y + half.y);
            return true;
        }
    }

    /// <summary>velocity moves the transform (world position) every physics step unless Static;
    /// no gravity, no collisions.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public bool simulated = true;

        public Rigidbody2D() => Physics2D.bodies.Add(this);
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        const float Step_ = 0.02f;
        static readonly Dictionary<(int, int), (Collider2D a, Collider2D b)> touching = new();
        internal static readonly Registry<Collider2D> colliders = new();
        internal static readonly Registry<Rigidbody2D> bodies = new();

        /// <summary>Every instance made so far (weakly held), so a step need not walk the scene.</summary>
        internal sealed class Registry<T> where T : Component
        {
            readonly List<WeakReference<T>> all = new();
            public void Add(T item) { lock (all) all.Add(new WeakReference<T>(item)); }
            /// <summary>Live scene instances in creation order; destroyed or collected ones are dropped.</summary>
            public List<T> Live()
            {
                var result = new List<T>();
                lock (all)
                    all.RemoveAll(w =>
                    {
                        if (!w.TryGetTarget(out var c) || c.destroyed) return true;
                        if (c.go != null && c.go.Live) result.Add(c);
                        return false;
                    });
                return result;
            }
        }

        /// <summary>
        /// A point query: the first enabled, active collider (scene order) whose rectangle holds
        /// origin. The direction is not followed (the game only casts zero-length rays).
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
                if (c.Live && c.OverlapPoint(origin))
                    return new RaycastHit2D { collider = c, point = origin, normal = -direction, distance = 0 };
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
                if (body.simulated && body.bodyType != RigidbodyType2D.Static && (body.velocity.x != 0 || body.velocity.y != 0))
                    body.transform.position += new Vector3(body.velocity.x * Step_, body.velocity.y * Step_, 0);

            var live = new List<(Collider2D c, Vector2 min, Vector2 max)>();
            foreach (var c in colliders.Live())
                if (c.enabled && c.WorldRect(out var min, out var max)) live.Add((c, min, max));
            if (live.Count == 0 && touching.Count == 0) return;

            var now = new Dictionary<(int, int), (Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    var (a, amin, amax) = live[i];
                    var (b, bmin, bmax) = live[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (amin.x > bmax.x || bmin.x > amax.x || amin.y > bmax.y || bmin.y > amax.y) continue;
                    int ia = a.GetInstanceID(), ib = b.GetInstanceID();
                    now[ia < ib ? (ia, ib) : (ib, ia)] = (a, b);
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

        static void Send(Collider2D to, string message, Collider2D other)
        {
            if (to == null || !to.gameObject.activeInHierarchy) return;
            to.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
        }
    }
}

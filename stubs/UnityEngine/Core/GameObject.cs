// Stand-in for Unity's GameObject (the engine does not run here).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> comps = new List<Component>();
        [NonSerialized] internal Transform tr;
        [NonSerialized] internal bool selfActive = true;
        [NonSerialized] internal bool isAsset;      // made by the loader (or being cloned): outside the scene, no life cycle
        [NonSerialized] internal bool dontDestroy;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            tr = (Transform)Engine.NewComponent(typeof(RectTransform), this);
            comps.Add(tr);
            if (!asset) Engine.roots.Add(this);
        }
        // An object outside the scene (prefab asset, or a clone under construction).
        internal static GameObject CreateAsset(string name) => new GameObject(name, true);

        public GameObject gameObject => this;
        public Transform transform => tr;
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => selfActive && !destroyed && (tr.parentT == null || tr.parentT.go.activeInHierarchy);
        internal bool Live => !isAsset && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (selfActive == value || destroyed) return;
            bool was = Live;
            selfActive = value;
            bool now = Live;
            if (was == now) return;
            if (now) Engine.Activate(this); else Engine.Deactivate(this);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException($"AddComponent: {type} is not a concrete Component type");
            if (typeof(Transform).IsAssignableFrom(type)) return tr;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && !req.IsAbstract && GetComponent(req) == null) AddComponent(req);
            var c = Engine.NewComponent(type, this);
            comps.Add(c);
            if (Live) Engine.ActivateComponent(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps) if (c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in comps) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
        public T[] GetComponents<T>() { var l = new List<T>(); GetComponents(l); return l.ToArray(); }
        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (var c in comps) if (c is T t) results.Add(t);
        }
        public Component[] GetComponents(Type type) => comps.FindAll(type.IsInstanceOfType).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (var go in Engine.Walk(this, includeInactive))
                foreach (var c in go.comps) if (c is T t) return t;
            return default;
        }
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            foreach (var go in Engine.Walk(this, includeInactive))
                foreach (var c in go.comps) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var l = new List<T>(); GetComponentsInChildren(includeInactive, l); return l.ToArray();
        }
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            foreach (var go in Engine.Walk(this, includeInactive))
                foreach (var c in go.comps) if (c is T t) results.Add(t);
        }
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = tr; t != null; t = t.parentT)
                if (includeInactive || t.go.activeInHierarchy)
                    foreach (var c in t.go.comps) if (c is T r) return r;
            return default;
        }

        // ---- lookup and messages ----
        // Active scene objects only; "a/b" matches b whose parent is a, "/a" a scene root.
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            foreach (var root in Engine.roots.ToArray())
                foreach (var go in Engine.Walk(root, false))
                    if (Matches(go.tr, parts, parts.Length - 1, rooted)) return go;
            return null;
        }
        static bool Matches(Transform t, string[] parts, int i, bool rooted)
        {
            if (t == null || t.go.name != parts[i]) return false;
            if (i == 0) return !rooted || t.parentT == null;
            return Matches(t.parentT, parts, i - 1, rooted);
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in comps.ToArray())
            {
                if (c.destroyed || c is not MonoBehaviour) continue;
                var m = Engine.FindMethod(c.GetType(), methodName, value != null ? -2 : -1);
                if (m == null) continue;
                received = true;
                Engine.Call(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError($"SendMessage {methodName} has no receiver on {name}");
        }
    }
}

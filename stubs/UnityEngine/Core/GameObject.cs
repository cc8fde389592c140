// Stand-in for Unity's GameObject (the engine does not run here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool selfActive = true;
        internal bool isAsset;      // made by the loader (or being cloned): outside the scene, no life cycle

        public GameObject(string name) : this(name, false) { }
        GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            // Every object gets a RectTransform as its transform here, whereas Unity gives a plain
            // Transform to objects that are not UI.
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
        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.type) == null) AddComponent(rc.type);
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
        internal Component GetComponent(Type type) => comps.Find(type.IsInstanceOfType);
        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (var c in comps) if (c is T t) l.Add(t);
            return l.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        internal T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (var go in Engine.Walk(this, includeInactive))
                foreach (var c in go.comps) if (c is T t) return t;
            return default;
        }
        internal T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var l = new List<T>(); GetComponentsInChildren(includeInactive, l); return l.ToArray();
        }
        internal void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            foreach (var go in Engine.Walk(this, includeInactive))
                foreach (var c in go.comps) if (c is T t) results.Add(t);
        }
        internal T GetComponentInParent<T>()
        {
            for (var t = tr; t != null; t = t.parentT)
                if (t.go.activeInHierarchy)
                    foreach (var c in t.go.comps) if (c is T r) return r;
            return default;
        }

        // An active scene object by name; "/a" is a scene root.
        public static GameObject Find(string name)
        {
            if (name.StartsWith("/")) return Engine.roots.Find(g => g.activeInHierarchy && g.name == name.Substring(1));
            // Only whole names are compared. A path such as "a/b", which Unity follows down the
            // hierarchy, matches only an object literally named that.
            foreach (var root in Engine.roots)
                foreach (var go in Engine.Walk(root, false))
                    if (go.name == name) return go;
            return null;
        }
    }
}

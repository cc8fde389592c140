// Stand-in for Unity's GameObject (the engine does not run here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [System.Obsolete("ZZUSE")] internal readonly List<Component> comps = new List<Component>();
        [System.Obsolete("ZZUSE")] internal Transform tr;
        [System.Obsolete("ZZUSE")] internal bool selfActive = true;
        [System.Obsolete("ZZUSE")] internal bool isAsset;      // made by the loader (or being cloned): outside the scene, no life cycle

        [System.Obsolete("ZZUSE")] public GameObject(string name) : this(name, false) { }
        GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            tr = (Transform)Engine.NewComponent(typeof(RectTransform), this);
            comps.Add(tr);
            if (!asset) Engine.roots.Add(this);
        }
        // An object outside the scene (prefab asset, or a clone under construction).
        [System.Obsolete("ZZUSE")] internal static GameObject CreateAsset(string name) => new GameObject(name, true);

        [System.Obsolete("ZZUSE")] public GameObject gameObject => this;
        [System.Obsolete("ZZUSE")] public Transform transform => tr;
        [System.Obsolete("ZZUSE")] public bool activeSelf => selfActive;
        [System.Obsolete("ZZUSE")] public bool activeInHierarchy => selfActive && !destroyed && (tr.parentT == null || tr.parentT.go.activeInHierarchy);
        [System.Obsolete("ZZUSE")] internal bool Live => !isAsset && activeInHierarchy;

        [System.Obsolete("ZZUSE")] public void SetActive(bool value)
        {
            if (selfActive == value || destroyed) return;
            bool was = Live;
            selfActive = value;
            bool now = Live;
            if (was == now) return;
            if (now) Engine.Activate(this); else Engine.Deactivate(this);
        }

        // ---- components ----
        [System.Obsolete("ZZUSE")] public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        [System.Obsolete("ZZUSE")] internal Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.type) == null) AddComponent(rc.type);
            var c = Engine.NewComponent(type, this);
            comps.Add(c);
            if (Live) Engine.ActivateComponent(c);
            return c;
        }

        [System.Obsolete("ZZUSE")] public T GetComponent<T>()
        {
            foreach (var c in comps) if (c is T t) return t;
            return default;
        }
        [System.Obsolete("ZZUSE")] internal Component GetComponent(Type type) => comps.Find(type.IsInstanceOfType);
        [System.Obsolete("ZZUSE")] public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (var c in comps) if (c is T t) l.Add(t);
            return l.ToArray();
        }

        [System.Obsolete("ZZUSE")] public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        [System.Obsolete("ZZUSE")] internal T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (var go in Engine.Walk(this, includeInactive))
                foreach (var c in go.comps) if (c is T t) return t;
            return default;
        }
        [System.Obsolete("ZZUSE")] internal T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var l = new List<T>(); GetComponentsInChildren(includeInactive, l); return l.ToArray();
        }
        [System.Obsolete("ZZUSE")] internal void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            foreach (var go in Engine.Walk(this, includeInactive))
                foreach (var c in go.comps) if (c is T t) results.Add(t);
        }
        [System.Obsolete("ZZUSE")] internal T GetComponentInParent<T>()
        {
            for (var t = tr; t != null; t = t.parentT)
                if (t.go.activeInHierarchy)
                    foreach (var c in t.go.comps) if (c is T r) return r;
            return default;
        }

        // An active scene object by name; "/a" is a scene root.
        [System.Obsolete("ZZUSE")] public static GameObject Find(string name)
        {
            if (name.StartsWith("/")) return Engine.roots.Find(g => g.activeInHierarchy && g.name == name.Substring(1));
            foreach (var root in Engine.roots)
                foreach (var go in Engine.Walk(root, false))
                    if (go.name == name) return go;
            return null;
        }
    }
}

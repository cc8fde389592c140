// Stand-in for Unity's Object base class: fake null, Destroy, Instantiate, Find (the engine does not run here).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        [System.Obsolete("ZZUSE")] internal int id = ++lastId;
        [System.Obsolete("ZZUSE")] internal bool destroyed;
        string objName = "";

        [System.Obsolete("ZZUSE")] public string name { get => GetName(); set => SetName(value); }
        [System.Obsolete("ZZUSE")] internal virtual string GetName() => objName;
        [System.Obsolete("ZZUSE")] internal virtual void SetName(string value) => objName = value;

        [System.Obsolete("ZZUSE")] public override string ToString() => $"{name} ({GetType().FullName})";
        [System.Obsolete("ZZUSE")] public override int GetHashCode() => id;
        [System.Obsolete("ZZUSE")] public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;

        // A destroyed object equals null, as in Unity.
        [System.Obsolete("ZZUSE")] public static bool operator ==(Object a, Object b)
        {
            if (a is null) return b is null || b.destroyed;
            if (b is null) return a.destroyed;
            return ReferenceEquals(a, b);
        }
        [System.Obsolete("ZZUSE")] public static bool operator !=(Object a, Object b) => !(a == b);

        [System.Obsolete("ZZUSE")] public static void Destroy(Object obj) => Engine.QueueDestroy(obj, 0f);
        [System.Obsolete("ZZUSE")] public static void Destroy(Object obj, float t) => Engine.QueueDestroy(obj, t);
        // Nothing is unloaded here (SceneManager keeps every object), so there is nothing to keep.
        [System.Obsolete("ZZUSE")] public static void DontDestroyOnLoad(Object target) { }

        // The game instantiates GameObjects only.
        [System.Obsolete("ZZUSE")] public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);
        [System.Obsolete("ZZUSE")] public static T Instantiate<T>(T original, Transform parent) where T : Object
            => (T)(Object)Cloner.Instantiate((GameObject)(Object)original, parent);

        // Components of scene objects active in the hierarchy.
        [System.Obsolete("ZZUSE")] public static T FindObjectOfType<T>() where T : Object => FindAll<T>().FirstOrDefault();
        [System.Obsolete("ZZUSE")] public static T[] FindObjectsOfType<T>() where T : Object => FindAll<T>().ToArray();

        static IEnumerable<T> FindAll<T>() where T : Object
        {
            foreach (var root in Engine.roots)
                foreach (var go in Engine.Walk(root, false))
                    foreach (var c in go.comps)
                        if (c is T t) yield return t;
        }
    }
}

// Stand-in for Unity's Object base class: fake null, Destroy, Instantiate, Find (the engine does not run here).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal int id = ++lastId;
        internal bool destroyed;
        string objName = "";

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => objName;
        internal virtual void SetName(string value) => objName = value;

        public override string ToString() => $"{name} ({GetType().FullName})";
        public override int GetHashCode() => id;
        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            if (a is null) return b is null || b.destroyed;
            if (b is null) return a.destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj) => Engine.QueueDestroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Engine.QueueDestroy(obj, t);
        // Nothing is unloaded here (SceneManager keeps every object), so there is nothing to keep.
        public static void DontDestroyOnLoad(Object target) { }

        // The game instantiates GameObjects only.
        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object
            => (T)(Object)Cloner.Instantiate((GameObject)(Object)original, parent);

        // Components of scene objects active in the hierarchy.
        public static T FindObjectOfType<T>() where T : Object => FindAll<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindAll<T>().ToArray();

        static IEnumerable<T> FindAll<T>() where T : Object
        {
            foreach (var root in Engine.roots)
                foreach (var go in Engine.Walk(root, false))
                    foreach (var c in go.comps)
                        if (c is T t) yield return t;
        }
    }
}

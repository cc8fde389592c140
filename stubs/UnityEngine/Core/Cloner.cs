// Stand-in for Unity's Instantiate: deep copy of a GameObject hierarchy with remapped references (the engine does not run here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // Stand-in (Stubs assembly) types: every instance field not marked [NonSerialized] is copied.
    // Game types: public and [SerializeField] fields of Unity-serializable types.
    internal static class Cloner
    {
        static readonly Assembly stubs = typeof(Object).Assembly;
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject Instantiate(GameObject src, Transform parent)
        {
            if (src == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CloneTree(src, map);
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component c) CopyFields(c, pair.Value, map);
            root.name = src.name + "(Clone)";

            // Place it: under parent (local values kept) or as a scene root at the original's world place.
            root.tr.parentT = parent;
            if (parent != null) { parent.children.Add(root.tr); root.tr.SetAsset(parent.go.isAsset); }
            else
            {
                root.tr.SetAsset(false);
                Engine.roots.Add(root);
                if (src.tr.parentT != null) { root.tr.lp = src.tr.position; root.tr.le = src.tr.WorldEuler; }
            }
            if (root.Live) Engine.Activate(root);
            return root;
        }

        // Objects and empty components, outside the scene until placed.
        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var g = GameObject.CreateAsset(src.name);
            g.selfActive = src.selfActive;
            map[src] = g;
            map[src.tr] = g.tr;
            foreach (var c in src.comps)
                if (c != src.tr)
                {
                    var copy = Engine.NewComponent(c.GetType(), g);
                    g.comps.Add(copy);
                    map[c] = copy;
                }
            foreach (var child in src.tr.children)
            {
                var cg = CloneTree(child.go, map);
                cg.tr.parentT = g.tr;
                g.tr.children.Add(cg.tr);
            }
            return g;
        }

        static bool IsStub(Type t) => t.Assembly == stubs;
        static bool IsSystem(Type t)
        {
            var n = t.Assembly.GetName().Name;
            return t.Assembly == typeof(object).Assembly || n.StartsWith("System") || n.StartsWith("Microsoft") || n == "netstandard";
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                bool stub = IsStub(t);
                foreach (var f in t.GetFields(Declared))
                {
                    if (f.IsNotSerialized || f.IsLiteral) continue;
                    if (!stub && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType)))
                        continue;
                    f.SetValue(dst, Copy(f.GetValue(src), map));
                }
            }
        }

        // Unity's rule for what a game field may hold to be serialized.
        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Element(t.GetGenericArguments()[0]);
            if (IsStub(t)) return true;
            if (IsSystem(t) || t.IsInterface || t.IsAbstract) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }
        static bool Element(Type e) => !e.IsArray && !(e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)) && Serializable(e);

        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            var t = v.GetType();
            if (v is Object uo) return map.TryGetValue(uo, out var m) ? m : uo;
            if (t.IsValueType || v is string) return v;
            if (v is Delegate) return null;
            // Each UnityEvent field comes back as a new, empty event of the same type, so
            // persistent listeners set up on the original are not carried into the clone in this
            // stub, unlike Unity, whose Instantiate copies a UnityEvent's serialized listeners
            // along with the rest of the object.
            if (v is UnityEngine.Events.UnityEventBase) return Activator.CreateInstance(t, true);
            if (map.TryGetValue(v, out var done)) return done;
            switch (v)
            {
                case Array a:
                    var arr = Array.CreateInstance(t.GetElementType(), a.Length);
                    map[v] = arr;
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map), i);
                    return arr;
                case IList list when t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>):
                    var l = (IList)Activator.CreateInstance(t);
                    map[v] = l;
                    foreach (var e in list) l.Add(Copy(e, map));
                    return l;
                case IDictionary dict when t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>):
                    var d = (IDictionary)Activator.CreateInstance(t);
                    map[v] = d;
                    foreach (DictionaryEntry e in dict) d[Copy(e.Key, map)] = Copy(e.Value, map);
                    return d;
            }
            if (IsStub(t) || (!IsSystem(t) && t.IsDefined(typeof(SerializableAttribute), false)))
            {
                var o = IsStub(t) ? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);
                map[v] = o;
                CopyFields(v, o, map);
                return o;
            }
            return v;
        }
    }
}

// Stand-in for Unity's Resources: assets as JSON files under Engine.AssetRoot (the engine does not run here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static void ClearCache() { cache.Clear(); AssetLoader.placeholders.Clear(); }

        /// <summary>Reads AssetRoot/path.json (null when absent): a prefab for GameObject, else a
        /// ScriptableObject or AudioClip; loads are cached per path and type.</summary>
        public static T Load<T>(string path) where T : Object
        {
            var key = typeof(T).FullName + "|" + path;
            if (!cache.TryGetValue(key, out var asset))
            {
                // Unity loads assets imported from folders named Resources; here only a JSON file
                // at this place counts, so an asset that exists in any other form is not found.
                var file = Path.Combine(Engine.AssetRoot, path + ".json");
                if (!File.Exists(file)) return null;
                asset = typeof(T) == typeof(GameObject) ? AssetLoader.LoadPrefab(file) : AssetLoader.LoadAsset(file, typeof(T));
                cache[key] = asset;
            }
            return (T)asset;
        }
    }

    // Builds assets from JSON (see DESIGN.md "Assets"). Problems in a file throw InvalidDataException naming the file.
    internal static class AssetLoader
    {
        internal static readonly Dictionary<(Type, string), Object> placeholders = new Dictionary<(Type, string), Object>();
        sealed class Ctx { public string file; public GameObject root; }

        static JsonElement Read(string file)
        {
            try
            {
                using var doc = JsonDocument.Parse(File.ReadAllText(file));
                return doc.RootElement.Clone();
            }
            catch (JsonException e) { throw new InvalidDataException($"{file}: {e.Message}", e); }
        }

        // ---- non-prefab assets: a data table (ScriptableObject) or a sound (AudioClip) ----
        internal static Object LoadAsset(string file, Type type)
        {
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = Path.GetFileNameWithoutExtension(file);
            Fill(asset, Read(file), new Ctx { file = file });
            return asset;
        }

        // A Sprite, Material or Font field names a blank placeholder, one per type and name.
        static Object Placeholder(Type type, string name)
        {
            if (placeholders.TryGetValue((type, name), out var p)) return p;
            // A placeholder carries only its name and its type's defaults, with no image, shader
            // or glyph data, unlike the real asset a Unity reference resolves to; each field
            // naming the same type and name shares this one instance until ClearCache empties the
            // table.
            p = (Object)Activator.CreateInstance(type);
            p.name = name;
            placeholders[(type, name)] = p;
            return p;
        }

        // ---- prefabs ----
        internal static GameObject LoadPrefab(string file)
        {
            var ctx = new Ctx { file = file };
            var pending = new List<(Component, JsonElement)>();
            ctx.root = Build(Read(file), Path.GetFileNameWithoutExtension(file), ctx, pending);
            foreach (var (c, json) in pending) Fill(c, json, ctx);
            return ctx.root;
        }

        static GameObject Build(JsonElement e, string defaultName, Ctx ctx, List<(Component, JsonElement)> pending)
        {
            var go = GameObject.CreateAsset(e.TryGetProperty("name", out var n) ? n.GetString() : defaultName);
            var rt = (RectTransform)go.tr;
            foreach (var p in e.EnumerateObject())
            {
                switch (p.Name)
                {
                    case "name": break;
                    case "active": go.selfActive = p.Value.GetBoolean(); break;
                    case "pos": rt.anchoredPosition = (Vector2)Convert(p.Value, typeof(Vector2), ctx); break;
                    case "size": rt.sizeDelta = (Vector2)Convert(p.Value, typeof(Vector2), ctx); break;
                    case "scale":
                        var s = (Vector2)Convert(p.Value, typeof(Vector2), ctx);
                        rt.ls = new Vector3(s.x, s.y, 1f);
                        break;
                    case "rot": rt.le = new Vector3(0f, 0f, p.Value.GetSingle()); break;
                    case "components":
                        foreach (var c in p.Value.EnumerateObject())
                            pending.Add((go.AddComponent(ComponentType(c.Name, ctx)), c.Value));
                        break;
                    case "children":
                        foreach (var c in p.Value.EnumerateArray())
                        {
                            var child = Build(c, "GameObject", ctx, pending);
                            child.tr.parentT = go.tr;
                            go.tr.children.Add(child.tr);
                        }
                        break;
                    default: throw Bad(ctx, $"unknown key \"{p.Name}\" on object {go.name}");
                }
            }
            return go;
        }

        static Exception Bad(Ctx ctx, string what) => new InvalidDataException($"{ctx.file}: {what}");

        // ---- component types by full or unique short name (the game is loaded: its code asks for the prefab) ----
        static Dictionary<string, Type> byFull, byShort;

        static Type ComponentType(string key, Ctx ctx)
        {
            if (byFull == null) Index();
            if (byFull.TryGetValue(key, out var t)) return t;
            if (byShort.TryGetValue(key, out t))
                return t ?? throw Bad(ctx, $"component name \"{key}\" is ambiguous; use the full type name");
            throw Bad(ctx, $"no Component type named \"{key}\"");
        }

        static void Index()
        {
            byFull = new Dictionary<string, Type>();
            byShort = new Dictionary<string, Type>();
            var stubs = typeof(Object).Assembly;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm != stubs && !Array.Exists(asm.GetReferencedAssemblies(), r => r.Name == stubs.GetName().Name)) continue;
                foreach (var t in asm.GetTypes())
                {
                    if (t.IsAbstract || t.IsGenericTypeDefinition || !typeof(Component).IsAssignableFrom(t)) continue;
                    byFull[t.FullName] = t;
                    byShort[t.Name] = byShort.ContainsKey(t.Name) && byShort[t.Name] != t ? null : t;
                }
            }
        }

        // ---- values ----
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        // Sets public or [SerializeField] fields, else writable properties, from a JSON object.
        static void Fill(object target, JsonElement json, Ctx ctx)
        {
            var type = target.GetType();
            foreach (var p in json.EnumerateObject())
            {
                // A key matching no member throws below, whereas Unity's deserialization silently
                // skips serialized data that matches no field.
                var (f, prop) = Member(type, p.Name);
                if (f != null) f.SetValue(target, Convert(p.Value, f.FieldType, ctx));
                else if (prop != null) prop.SetValue(target, Convert(p.Value, prop.PropertyType, ctx));
                else throw Bad(ctx, $"{type.Name} has no field or property \"{p.Name}\"");
            }
        }

        static (FieldInfo, PropertyInfo) Member(Type type, string name)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(All | BindingFlags.DeclaredOnly))
                    if (f.Name == name && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                        return (f, null);
            // Unlike Unity serialization, which fills fields only, a name with no serializable
            // field falls back to a property with any setter, private setters included.
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var p in t.GetProperties(All | BindingFlags.DeclaredOnly))
                    if (p.Name == name && p.GetIndexParameters().Length == 0 && p.GetSetMethod(true) != null)
                        return (null, p);
            return (null, null);
        }

        static object Convert(JsonElement e, Type t, Ctx ctx)
        {
            try { return ConvertValue(e, t, ctx); }
            catch (Exception ex) when (ex is InvalidOperationException || ex is FormatException || ex is ArgumentException || ex is OverflowException)
            {
                throw Bad(ctx, $"cannot read {e.GetRawText()} as {t.Name}: {ex.Message}");
            }
        }

        static object ConvertValue(JsonElement e, Type t, Ctx ctx)
        {
            if (t == typeof(string)) return e.GetString();
            if (t == typeof(bool)) return e.GetBoolean();
            // Enums are read from their names, ignoring case, while Unity serializes them as
            // integers.
            if (t.IsEnum) return Enum.Parse(t, e.GetString(), true);
            if (t.IsPrimitive)
                return e.TryGetInt64(out var l) ? System.Convert.ChangeType(l, t, CultureInfo.InvariantCulture)
                    : System.Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color))
            {
                var v = e.EnumerateArray().Select(x => x.GetSingle()).ToArray();
                if (t == typeof(Vector2)) return new Vector2(v[0], v[1]);
                if (t == typeof(Vector3)) return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0f);
                return new Color(v[0], v[1], v[2], v[3]);
            }

            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                var path = e.GetString();
                // A path starting with "/" names an object of the scene (GameObject.Find), as a scene's own objects may.
                var at = (path.StartsWith("/") ? GameObject.Find(path)?.tr : ctx.root.tr.Find(path))
                    ?? throw Bad(ctx, $"no object at path \"{path}\" for a {t.Name}");
                if (t == typeof(GameObject)) return at.go;
                return at.go.GetComponent(t) ?? throw Bad(ctx, $"object \"{path}\" has no {t.Name}");
            }
            if (typeof(Object).IsAssignableFrom(t)) return Placeholder(t, e.GetString());
            if (t.IsArray)
            {
                var items = Items(e, t.GetElementType(), ctx);
                var arr = Array.CreateInstance(t.GetElementType(), items.Count);
                for (int i = 0; i < arr.Length; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in Items(e, t.GetGenericArguments()[0], ctx)) list.Add(x);
                return list;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                // string keys
                var dict = (IDictionary)Activator.CreateInstance(t);
                foreach (var p in e.EnumerateObject()) dict[p.Name] = Convert(p.Value, t.GetGenericArguments()[1], ctx);
                return dict;
            }
            var o = Activator.CreateInstance(t, true);
            Fill(o, e, ctx);
            return o;
        }

        static List<object> Items(JsonElement e, Type elem, Ctx ctx) => e.EnumerateArray().Select(x => Convert(x, elem, ctx)).ToList();
    }
}

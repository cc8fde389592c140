// Stand-in for Unity's Resources: assets as JSON files under Engine.AssetRoot (the engine does not run here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static void ClearCache() { cache.Clear(); AssetLoader.placeholders.Clear(); }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(GameObject));

        /// <summary>Reads AssetRoot/path.json (null when absent); loads are cached per path and kind.</summary>
        public static Object Load(string path, Type type)
        {
            if (path == null || type == null) return null;
            bool prefab = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            var kind = prefab ? typeof(GameObject) : type;
            var key = kind.FullName + "|" + path;
            if (!cache.TryGetValue(key, out var asset) || asset == null)
            {
                var file = Path.Combine(Engine.AssetRoot, path + ".json");
                if (!File.Exists(file)) return null;
                asset = prefab ? AssetLoader.LoadPrefab(file) : AssetLoader.LoadAsset(file, kind);
                cache[key] = asset;
            }
            return kind == type || type == typeof(Object) ? asset : ((GameObject)asset).GetComponent(type);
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
                using var doc = JsonDocument.Parse(File.ReadAllText(file),
                    new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
                return doc.RootElement.Clone();
            }
            catch (JsonException e) { throw new InvalidDataException($"{file}: {e.Message}", e); }
        }

        // ---- non-prefab assets ----
        internal static Object LoadAsset(string file, Type type)
        {
            var json = Read(file);
            var name = Path.GetFileNameWithoutExtension(file);
            var ctx = new Ctx { file = file };
            Object asset;
            if (typeof(ScriptableObject).IsAssignableFrom(type)) asset = ScriptableObject.CreateInstance(type);
            else if (IsPlaceholderType(type) || type == typeof(AudioClip)) asset = Placeholder(type, name);
            else asset = (Object)New(type);
            asset.name = name;
            if (json.ValueKind == JsonValueKind.Object) Fill(asset, json, ctx);
            return asset;
        }

        static bool IsPlaceholderType(Type t) =>
            t == typeof(Sprite) || t == typeof(Material) || t == typeof(Font) || t == typeof(AnimationClip);

        // One blank named object per type and name; an AudioClip reads Audio/<name>.json for its length.
        static Object Placeholder(Type type, string name)
        {
            if (placeholders.TryGetValue((type, name), out var p) && p != null) return p;
            p = (Object)New(type);
            p.name = name;
            placeholders[(type, name)] = p;
            if (p is AudioClip clip)
            {
                var file = Path.Combine(Engine.AssetRoot, "Audio", name + ".json");
                if (File.Exists(file) && Read(file) is { ValueKind: JsonValueKind.Object } j && j.TryGetProperty("length", out var len))
                    clip.length = len.GetSingle();
            }
            return p;
        }

        // ---- prefabs ----
        internal static GameObject LoadPrefab(string file)
        {
            var ctx = new Ctx { file = file };
            var pending = new List<(Component, JsonElement)>();
            ctx.root = Build(Read(file), Path.GetFileNameWithoutExtension(file), ctx, pending);
            foreach (var (c, json) in pending)
                if (json.ValueKind == JsonValueKind.Object) Fill(c, json, ctx);
                else if (json.ValueKind != JsonValueKind.Null) throw Bad(ctx, $"component {c.GetType().Name} needs an object");
            return ctx.root;
        }

        static GameObject Build(JsonElement e, string defaultName, Ctx ctx, List<(Component, JsonElement)> pending)
        {
            if (e.ValueKind != JsonValueKind.Object) throw Bad(ctx, "an object entry must be a JSON object");
            var go = GameObject.CreateAsset(e.TryGetProperty("name", out var n) ? n.GetString() : defaultName);
            var rt = (RectTransform)go.tr;
            var claimed = new HashSet<Component> { go.tr };
            foreach (var p in e.EnumerateObject())
            {
                switch (p.Name)
                {
                    case "name": break;
                    case "active": go.selfActive = p.Value.GetBoolean(); break;
                    case "pos":
                        var pos = Floats(p.Value, ctx);
                        rt.lp = new Vector3(pos[0], pos.Length > 1 ? pos[1] : 0f, pos.Length > 2 ? pos[2] : 0f);
                        break;
                    case "size": rt.sizeDelta = (Vector2)Convert(p.Value, typeof(Vector2), ctx); break;
                    case "scale":
                        var s = Floats(p.Value, ctx);
                        rt.ls = new Vector3(s[0], s.Length > 1 ? s[1] : s[0], s.Length > 2 ? s[2] : 1f);
                        break;
                    case "rot": rt.le = new Vector3(0f, 0f, p.Value.GetSingle()); break;
                    case "components":
                        if (p.Value.ValueKind != JsonValueKind.Object) throw Bad(ctx, "\"components\" must be an object");
                        foreach (var c in p.Value.EnumerateObject())
                        {
                            var type = ComponentType(c.Name, ctx);
                            var comp = go.comps.Find(x => x.GetType() == type && !claimed.Contains(x)) ?? go.AddComponent(type);
                            claimed.Add(comp);
                            pending.Add((comp, c.Value));
                        }
                        break;
                    case "children":
                        foreach (var c in p.Value.EnumerateArray())
                        {
                            var child = Build(c, "GameObject", ctx, pending);
                            child.tr.parentT = go.tr;
                            go.tr.children.Add(child.tr);
                        }
                        break;
                    default:
                        if (!Ignored(p.Name)) throw Bad(ctx, $"unknown key \"{p.Name}\" on object {go.name}");
                        break;
                }
            }
            return go;
        }

        static bool Ignored(string key) => key.StartsWith("_") || key.StartsWith("//");
        static Exception Bad(Ctx ctx, string what) => new InvalidDataException($"{ctx.file}: {what}");

        // ---- component types by full or unique short name ----
        static Dictionary<string, Type> byFull, byShort;
        static int indexedAssemblies = -1;
        static bool referencesLoaded;

        static Type ComponentType(string key, Ctx ctx)
        {
            for (int attempt = 0; attempt < 2; attempt++)
            {
                var all = AppDomain.CurrentDomain.GetAssemblies();
                if (all.Length != indexedAssemblies) Index(all);
                if (byFull.TryGetValue(key, out var t)) return t;
                if (byShort.TryGetValue(key, out t))
                    return t ?? throw Bad(ctx, $"component name \"{key}\" is ambiguous; use the full type name");
                if (referencesLoaded) break;
                referencesLoaded = true;      // the game assembly may not be loaded yet
                var entry = Assembly.GetEntryAssembly();
                if (entry != null)
                    foreach (var r in entry.GetReferencedAssemblies())
                        try { Assembly.Load(r); } catch (Exception) { }
            }
            throw Bad(ctx, $"no Component type named \"{key}\"");
        }

        static void Index(Assembly[] all)
        {
            indexedAssemblies = all.Length;
            byFull = new Dictionary<string, Type>();
            byShort = new Dictionary<string, Type>();
            var stubs = typeof(Object).Assembly;
            foreach (var asm in all)
            {
                if (asm.IsDynamic || (asm != stubs && !Array.Exists(asm.GetReferencedAssemblies(), r => r.Name == stubs.GetName().Name))) continue;
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var t in types)
                {
                    if (t == null || t.IsAbstract || t.IsGenericTypeDefinition || !typeof(Component).IsAssignableFrom(t)) continue;
                    byFull[t.FullName] = t;
                    byFull[t.FullName.Replace('+', '.')] = t;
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
                if (Ignored(p.Name)) continue;
                var (f, prop) = Member(type, p.Name);
                if (f != null) f.SetValue(target, Convert(p.Value, f.FieldType, ctx));
                else if (prop != null) prop.SetValue(target, Convert(p.Value, prop.PropertyType, ctx));
                else throw Bad(ctx, $"{type.Name} has no field or property \"{p.Name}\"");
            }
        }

        static (FieldInfo, PropertyInfo) Member(Type type, string name)
        {
            foreach (var ignoreCase in new[] { false, true })
            {
                var cmp = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(All | BindingFlags.DeclaredOnly))
                        if (string.Equals(f.Name, name, cmp) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                            return (f, null);
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var p in t.GetProperties(All | BindingFlags.DeclaredOnly))
                        if (string.Equals(p.Name, name, cmp) && p.GetIndexParameters().Length == 0 && p.GetSetMethod(true) != null)
                            return (null, p);
            }
            return (null, null);
        }

        static float[] Floats(JsonElement e, Ctx ctx)
        {
            if (e.ValueKind != JsonValueKind.Array) throw Bad(ctx, $"expected [numbers], got {e.GetRawText()}");
            var list = new List<float>();
            foreach (var x in e.EnumerateArray()) list.Add(x.GetSingle());
            if (list.Count == 0) throw Bad(ctx, "empty number array");
            return list.ToArray();
        }

        static object New(Type t) =>
            t.IsValueType || t.GetConstructor(All, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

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
            if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            var under = Nullable.GetUnderlyingType(t);
            if (under != null) t = under;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool)) return e.GetBoolean();
            if (t.IsEnum)
                return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive || t == typeof(decimal))
                return e.TryGetInt64(out var l) ? System.Convert.ChangeType(l, t, CultureInfo.InvariantCulture)
                    : System.Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
            if (t == typeof(object))
                return e.ValueKind switch
                {
                    JsonValueKind.String => e.GetString(), JsonValueKind.True => true, JsonValueKind.False => false,
                    JsonValueKind.Number => e.TryGetInt32(out var i) ? i : (object)e.GetDouble(), _ => e.GetRawText(),
                };
            if (e.ValueKind == JsonValueKind.Array && (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4)
                || t == typeof(Color) || t == typeof(Quaternion) || t == typeof(Rect)))
            {
                var v = Floats(e, ctx);
                float F(int i, float d = 0f) => i < v.Length ? v[i] : d;
                if (t == typeof(Vector2)) return new Vector2(F(0), F(1));
                if (t == typeof(Vector3)) return new Vector3(F(0), F(1), F(2));
                if (t == typeof(Vector4)) return new Vector4(F(0), F(1), F(2), F(3));
                if (t == typeof(Color)) return new Color(F(0), F(1), F(2), F(3, 1f));
                if (t == typeof(Rect)) return new Rect(F(0), F(1), F(2), F(3));
                return v.Length == 4 ? new Quaternion(v[0], v[1], v[2], v[3]) : Quaternion.Euler(F(0), F(1), F(2));
            }
            if (t == typeof(Quaternion) && e.ValueKind == JsonValueKind.Number) return Quaternion.Euler(0f, 0f, e.GetSingle());
            if (t == typeof(Color) && e.ValueKind == JsonValueKind.String) return Hex(e.GetString(), ctx);

            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                if (ctx.root == null) throw Bad(ctx, $"a {t.Name} reference needs a prefab");
                var path = e.GetString();
                // A path starting with "/" names an object of the scene (GameObject.Find), as a scene's own objects may.
                var at = (path.StartsWith("/") ? GameObject.Find(path)?.tr : ctx.root.tr.Find(path))
                    ?? throw Bad(ctx, $"no object at path \"{path}\" for a {t.Name}");
                if (t == typeof(GameObject)) return at.go;
                return at.go.GetComponent(t) ?? throw Bad(ctx, $"object \"{path}\" has no {t.Name}");
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (e.ValueKind == JsonValueKind.Object) { var o = (Object)New(t); Fill(o, e, ctx); return o; }
                var name = e.GetString();
                if (IsPlaceholderType(t) || t == typeof(AudioClip) || !File.Exists(Path.Combine(Engine.AssetRoot, name + ".json")))
                    return Placeholder(t, Path.GetFileName(name));
                return Resources.Load(name, t);
            }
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
                var args = t.GetGenericArguments();
                var dict = (IDictionary)Activator.CreateInstance(t);
                foreach (var p in e.EnumerateObject())
                {
                    object key = args[0] == typeof(string) ? p.Name : args[0].IsEnum ? Enum.Parse(args[0], p.Name, true)
                        : System.Convert.ChangeType(p.Name, args[0], CultureInfo.InvariantCulture);
                    dict[key] = Convert(p.Value, args[1], ctx);
                }
                return dict;
            }
            if (e.ValueKind == JsonValueKind.Object && !t.IsInterface && !t.IsAbstract)
            {
                var o = New(t);
                Fill(o, e, ctx);
                return o;
            }
            throw Bad(ctx, $"cannot read {e.GetRawText()} as {t.Name}");
        }

        static List<object> Items(JsonElement e, Type elem, Ctx ctx)
        {
            if (e.ValueKind != JsonValueKind.Array) throw Bad(ctx, $"expected an array for {elem.Name}[]");
            var items = new List<object>();
            foreach (var x in e.EnumerateArray()) items.Add(Convert(x, elem, ctx));
            return items;
        }

        static Color Hex(string s, Ctx ctx)
        {
            s = s.TrimStart('#');
            if (s.Length != 6 && s.Length != 8) throw Bad(ctx, $"bad colour \"#{s}\"");
            float C(int i) => int.Parse(s.Substring(i, 2), NumberStyles.HexNumber) / 255f;
            return new Color(C(0), C(2), C(4), s.Length == 8 ? C(6) : 1f);
        }
    }
}

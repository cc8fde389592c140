// Stand-in for Unity's PlayerPrefs, kept in prefs.json under Application.persistentDataPath (the engine does not run here).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // key -> int, float or string
        static Dictionary<string, object> data;
        static Dictionary<string, object> Data => data ??= Load();
        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.json");

        internal static void Reload() => data = Load();

        /// <summary>
        /// Values stay in memory until Save or Engine.Quit writes them. Engine.Reset reloads the
        /// file and drops unsaved ones. Application.Quit here saves nothing, unlike Unity, which
        /// saves on quit.
        /// </summary>
        public static void SetInt(string key, int value) => Data[key] = value;
        public static void SetFloat(string key, float value) => Data[key] = value;
        public static void SetString(string key, string value) => Data[key] = value;
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue) => Data.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) => Data.Remove(key);
        public static void DeleteAll() => Data.Clear();

        // File: {"ints":{..},"floats":{..},"strings":{..}}
        public static void Save()
        {
            var file = new SortedDictionary<string, SortedDictionary<string, object>>
            { ["ints"] = new(), ["floats"] = new(), ["strings"] = new() };
            foreach (var kv in Data)
                file[kv.Value is int ? "ints" : kv.Value is float ? "floats" : "strings"][kv.Key] = kv.Value;
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(file, new JsonSerializerOptions
                { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
        }

        static Dictionary<string, object> Load()
        {
            var d = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return d;
            using var doc = JsonDocument.Parse(File.ReadAllText(FilePath));
            foreach (var section in doc.RootElement.EnumerateObject())
                foreach (var kv in section.Value.EnumerateObject())
                    d[kv.Name] = section.Name switch
                    {
                        "ints" => kv.Value.GetInt32(),
                        "floats" => kv.Value.GetSingle(),
                        _ => (object)kv.Value.GetString(),
                    };
            return d;
        }
    }
}

// Stand-in for UnityEngine.PlayerPrefs: kept in memory for the run; Save writes them to the device's folder
// (persistentDataPath), and the program's next start reads them back, as a device keeps them.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Saved { public Dictionary<string, int> ints { get; set; } public Dictionary<string, float> floats { get; set; } public Dictionary<string, string> strings { get; set; } }

        static Dictionary<string, object> s_loaded;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
        static Dictionary<string, object> s_values
        {
            get
            {
                if (s_loaded != null) return s_loaded;
                s_loaded = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return s_loaded;
                Saved saved = JsonSerializer.Deserialize<Saved>(File.ReadAllText(FilePath));
                foreach (var kv in saved.ints) s_loaded[kv.Key] = kv.Value;
                foreach (var kv in saved.floats) s_loaded[kv.Key] = kv.Value;
                foreach (var kv in saved.strings) s_loaded[kv.Key] = kv.Value;
                return s_loaded;
            }
        }
        public static bool HasKey(string key) { return s_values.ContainsKey(key); }
        public static void DeleteKey(string key) { s_values.Remove(key); }
        public static void DeleteAll() { s_values.Clear(); }
        /// <summary>
        /// Only this call writes the file here, so unsaved values are lost at exit, unlike Unity,
        /// which also saves when the application quits.
        /// </summary>
        public static void Save()
        {
            Saved saved = new Saved { ints = new Dictionary<string, int>(), floats = new Dictionary<string, float>(), strings = new Dictionary<string, string>() };
            foreach (var kv in s_values)
            {
                if (kv.Value is int i) saved.ints[kv.Key] = i;
                else if (kv.Value is float f) saved.floats[kv.Key] = f;
                else saved.strings[kv.Key] = (string)kv.Value;
            }
            File.WriteAllText(FilePath, JsonSerializer.Serialize(saved));
        }
        public static void SetInt(string key, int value) { s_values[key] = value; }
        public static void SetFloat(string key, float value) { s_values[key] = value; }
        public static void SetString(string key, string value) { s_values[key] = value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return s_values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return s_values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return s_values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
    }
}

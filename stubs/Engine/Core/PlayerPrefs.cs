// Stands in for part of the Unity engine: PlayerPrefs, kept in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Values are stored as "s:text" or "i:number", so a key keeps its kind as in Unity.
        static Dictionary<string, string> values;
        static string file;

        // Re-read whenever persistentDataPath points somewhere else.
        static Dictionary<string, string> Values
        {
            get
            {
                string current = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (current != file)
                {
                    file = current;
                    values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        static string Get(string key, string kind) => Values.TryGetValue(key, out string v) && v.StartsWith(kind) ? v.Substring(kind.Length) : null;

        static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static string GetString(string key, string defaultValue = "") => Get(key, "s:") ?? defaultValue;
        public static void SetString(string key, string value) => Set(key, "s:" + value);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, "i:") is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static void SetInt(string key, int value) => Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture));
        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            string json = JsonSerializer.Serialize(Values); // first, so file is the current one
            File.WriteAllText(file, json);
        }
    }
}

// Stand-in for the Unity engine's PlayerPrefs: kept in <persistentDataPath>/PlayerPrefs.json, saved on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Saved settings: int, float and string values by key, in a JSON file (integers, floats and
    /// strings keep their kind). The file is read on first access after EngineHost.Reset.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_Values;
        private static string s_Path;

        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return Values().TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            object value;
            return Values().TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static bool HasKey(string key) { return Values().ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            Values().Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values().Clear();
            Save();
        }

        /// <summary>Writes the file (also done by every Set and Delete).</summary>
        public static void Save()
        {
            JObject json = new JObject();
            foreach (KeyValuePair<string, object> pair in Values()) json[pair.Key] = new JValue(pair.Value);
            string temp = s_Path + ".tmp";
            File.WriteAllText(temp, json.ToString(Formatting.Indented));
            File.Move(temp, s_Path, true);
        }

        private static void Set(string key, object value)
        {
            Values()[key] = value;
            Save();
        }

        /// <summary>The values, read from the file when not loaded yet or when the data folder changed.</summary>
        private static Dictionary<string, object> Values()
        {
            string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
            if (s_Values != null && path == s_Path) return s_Values;
            s_Path = path;
            s_Values = new Dictionary<string, object>();
            if (!File.Exists(path)) return s_Values;
            JObject json;
            try { json = JObject.Parse(File.ReadAllText(path)); }
            catch (JsonException) { return s_Values; }
            foreach (KeyValuePair<string, JToken> pair in json)
            {
                switch (pair.Value.Type)
                {
                    case JTokenType.Integer: s_Values[pair.Key] = pair.Value.Value<int>(); break;
                    case JTokenType.Float: s_Values[pair.Key] = pair.Value.Value<float>(); break;
                    case JTokenType.String: s_Values[pair.Key] = pair.Value.Value<string>(); break;
                }
            }
            return s_Values;
        }

        internal static void ResetAll() { s_Values = null; }
    }
}

// Stands in for CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs (Anti-Cheat Toolkit): the PlayerPrefs API plus bool and long, kept in UnityEngine.PlayerPrefs without encryption.
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Saved preferences under the same keys as PlayerPrefs; bool is stored as int 0/1 and long as its decimal text.
    /// </summary>
    public static class ObscuredPrefs
    {
        public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }

        public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }

        public static void DeleteAll() { PlayerPrefs.DeleteAll(); }

        public static int GetInt(string key) { return PlayerPrefs.GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue) { return PlayerPrefs.GetInt(key, defaultValue); }

        public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }

        public static string GetString(string key) { return PlayerPrefs.GetString(key, string.Empty); }

        public static string GetString(string key, string defaultValue) { return PlayerPrefs.GetString(key, defaultValue); }

        public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }

        public static bool GetBool(string key) { return GetBool(key, false); }

        public static bool GetBool(string key, bool defaultValue)
        {
            return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key, 0) != 0 : defaultValue;
        }

        public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }

        public static long GetLong(string key, long defaultValue)
        {
            long value;
            return long.TryParse(PlayerPrefs.GetString(key, string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public static void SetLong(string key, long value) { PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture)); }
    }
}

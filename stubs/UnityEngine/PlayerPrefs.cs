// Stand-in for Unity's PlayerPrefs (UnityEngine): kept in memory, cleared by Host.Reset.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal static int saves;   // times the prefs were written to disk
        static PlayerPrefs() { Host.Resetting += () => { values.Clear(); saves = 0; }; }

        static T Get<T>(string key, T defaultValue) { return values.TryGetValue(key, out var v) && v is T t ? t : defaultValue; }
        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value ?? ""; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll() { values.Clear(); }
        /// <summary>
        /// Writes nothing and only counts the call; Unity's Save flushes the prefs to persistent
        /// storage.
        /// </summary>
        public static void Save() { saves++; }
    }
}

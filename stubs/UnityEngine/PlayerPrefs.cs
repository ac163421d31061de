// Stand-in for Unity's PlayerPrefs, kept in memory for the life of the process.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

        public static void SetInt(string key, int value) { s_values[key] = value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return s_values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static bool HasKey(string key) { return s_values.ContainsKey(key); }
        public static void DeleteAll() { s_values.Clear(); }
    }
}

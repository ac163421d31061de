// Stand-in for Prime31's P31Prefs (the iCloud key-value store): a working store kept in memory for
// the life of the process; synchronize always succeeds, there being no remote side to reach.
using System.Collections.Generic;

namespace Prime31
{
    public static class P31Prefs
    {
        static readonly Dictionary<string, int> s_ints = new Dictionary<string, int>();

        /// <summary>The stored integer, or 0 when the key holds none.</summary>
        public static int getInt(string key)
        {
            int value;
            return key != null && s_ints.TryGetValue(key, out value) ? value : 0;
        }

        public static void setInt(string key, int value) { s_ints[key] = value; }

        /// <summary>Pushes local changes to iCloud; true when done.</summary>
        public static bool synchronize() { return true; }

        /// <summary>Removes every key.</summary>
        public static void removeAll() { s_ints.Clear(); }
    }
}

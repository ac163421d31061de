// Stand-in for SPrefs (secure PlayerPrefs): the values go to PlayerPrefs under the same keys, not
// encrypted; a bool is kept as the int 1 or 0.
using UnityEngine;

public static class SPrefs
{
    public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }

    public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }

    public static bool GetBool(string key) { return PlayerPrefs.GetInt(key, 0) != 0; }
}

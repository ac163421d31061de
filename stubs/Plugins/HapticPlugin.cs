// Stand-in for the device haptics plugin (HapticPlugin): there is no device to vibrate; each
// request is logged.
using UnityEngine;

public static class HapticPlugin
{
    public enum Type { Medium, Heavy, MediumImpact, HeavyImpact, Success, Warning, Failure }

    /// <summary>Plays a haptic pattern on the device.</summary>
    public static void PrepareAndPlay(Type type)
    {
        Debug.Log("Haptic: " + type);
    }
}

// Stand-ins for Unity's Screen, SleepTimeout, Cursor and QualitySettings: values the game sets or
// reads. The screen size is settable by the host (in Unity it comes from the device).
namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>Width in pixels (settable here; 1920 by default).</summary>
        public static int width { get; set; } = 1920;
        /// <summary>Height in pixels (settable here; 1080 by default).</summary>
        public static int height { get; set; } = 1080;
        /// <summary>Seconds without input before the device dims, or a SleepTimeout constant.</summary>
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}

// Stand-in for Unity's Application: platform values the host sets, quitting, and the log event.
namespace UnityEngine
{
    /// <summary>
    /// Platform values here are plain settable statics, and Quit only sets HasQuit and logs; in
    /// Unity, platform is read-only and Quit closes the player.
    /// </summary>
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string identifier { get; set; } = "com.example.archer";
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>Not a Unity API: set once Quit was called.</summary>
        public static bool HasQuit { get; set; }

        public static void Quit() { HasQuit = true; Debug.Log("Application.Quit"); }

        internal static void RaiseLog(string text, LogType type)
        {
            LogCallback cb = logMessageReceived;
            if (cb != null) cb(text, "", type);
        }
    }
}

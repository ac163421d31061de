// Stand-in for Unity's Debug and Assertions: messages go to the console and to
// Application.logMessageReceived. Scripts import UnityEngine.Assertions but call none of it, so it
// holds only the Assert type, without members.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        public static bool isDebugBuild { get; set; } = true;

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        public static void Break() { }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Application.RaiseLog(text, type);
            Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
        }
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}

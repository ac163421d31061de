// Stand-in for Unity's Debug and Assertions: messages go to the console and to
// Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        public static bool isDebugBuild { get; set; } = true;

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        public static void Break() { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Application.RaiseLog(text, type);
            if (Application.LogToConsole)
                Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
        }
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message) : base(message) { }
    }

    public static class Assert
    {
        static void Fail(string message) { Debug.LogError("Assertion failed: " + message); }
        public static void IsTrue(bool condition) { if (!condition) Fail("expected true"); }
        public static void IsTrue(bool condition, string message) { if (!condition) Fail(message); }
        public static void IsFalse(bool condition) { if (condition) Fail("expected false"); }
        public static void IsFalse(bool condition, string message) { if (condition) Fail(message); }
        public static void IsNull(object value) { if (!IsNullLike(value)) Fail("expected null"); }
        public static void IsNull(object value, string message) { if (!IsNullLike(value)) Fail(message); }
        public static void IsNotNull(object value) { if (IsNullLike(value)) Fail("expected a value"); }
        public static void IsNotNull(object value, string message) { if (IsNullLike(value)) Fail(message); }
        public static void AreEqual<T>(T expected, T actual) { if (!Equals(expected, actual)) Fail(expected + " != " + actual); }
        public static void AreEqual<T>(T expected, T actual, string message) { if (!Equals(expected, actual)) Fail(message); }
        public static void AreNotEqual<T>(T expected, T actual) { if (Equals(expected, actual)) Fail(expected + " == " + actual); }
        static bool IsNullLike(object value) { Object o = value as Object; return value == null || (o != null && o == null); }
    }
}

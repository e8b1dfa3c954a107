// Stand-in for the Unity engine: Debug, the log (written to Host.LogSink).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Host.LogSink?.Invoke(Text(message)); }
        /// <summary>
        /// Unity marks warnings and errors by log type. This stub instead prefixes the text.
        /// </summary>
        public static void LogWarning(object message) { Host.LogSink?.Invoke("Warning: " + Text(message)); }
        public static void LogError(object message) { Host.LogSink?.Invoke("Error: " + Text(message)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }

        internal static void LogException(Exception e) { Host.LogSink?.Invoke("Exception: " + e); }

        static string Text(object message) => message == null ? "Null" : message.ToString();
    }
}

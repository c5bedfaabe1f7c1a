// Stands in for the Unity engine: UnityEngine.Debug, logging to the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        // The host may route the log elsewhere; by default lines go to the console.
        public static Action<LogType, string> Sink = (type, text) =>
        {
            if (type == LogType.Log)
                Console.WriteLine(text);
            else
                Console.WriteLine("[" + type + "] " + text);
        };

        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// This stub ignores the context argument here and in the other context overloads, while
        /// Unity uses it to link the console entry to that object.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }

        static void Write(LogType type, object message)
        {
            Sink?.Invoke(type, message == null ? "Null" : message.ToString());
        }
    }
}

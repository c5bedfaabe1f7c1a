/*
 * Logging entry points that take a LogType, a format string and arguments; each method body is
 * empty, so calls produce no output. writeLine holds one flag per LogType.
 */
using UnityEngine;

namespace Assets.Script.Common
{
    public static class FileLogger {

        public enum LogType {
            ExplorationLog = 0,
            /// <summary>
            /// Count stays last so its value equals the number of log types; it sizes writeLine.
            /// </summary>
            Count
        }

        /// <summary>
        /// Indexed by (int)LogType; every flag starts false.
        /// </summary>
        public static bool[] writeLine = new bool[(int)LogType.Count];

        public static void LogFormat(LogType logType, string msg, params object[] args) {
        }

        public static void LogWarningFormat(LogType logType, string msg, params object[] args) {
        }

        public static void LogErrorFormat(LogType logType, string msg, params object[] args) {
        }

        public static void WriteLine(LogType logType, string msg, params object[] args) {
        }
    }
}

// Stand-in for UnityEngine.Debug: log lines go to the console and to Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>How many errors and exceptions were logged since the start (the tests read it).</summary>
        public static int errorCount;

        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }
        public static void LogException(Exception e)
        {
            string stack = e.StackTrace ?? "";
            int end = stack.IndexOf('\n');
            Write(e.GetType().Name + ": " + e.Message + " " + (end < 0 ? stack : stack.Substring(0, end)).Trim(), LogType.Exception, stack);
        }

        static void Write(object message, LogType type, string stack = "")
        {
            string text = message == null ? "Null" : message.ToString();
            if (type == LogType.Error || type == LogType.Exception)
                errorCount++;
            Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
            Application.Log(text, stack ?? "", type);
        }
    }
}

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
            string where = "";
            foreach (string frame in stack.Split('\n'))
                if (!frame.Trim().StartsWith("at System.") && !frame.Trim().StartsWith("at UnityEngine."))
                {
                    where = " " + frame.Trim();
                    break;
                }
            Write(e.GetType().Name + ": " + e.Message, LogType.Exception, stack, where);
        }

        /// <summary>The console line also names where an exception was thrown; the log event gets the message and the stack apart, as in the engine.</summary>
        static void Write(object message, LogType type, string stack = "", string where = "")
        {
            string text = message == null ? "Null" : message.ToString();
            if (type == LogType.Error || type == LogType.Exception)
                errorCount++;
            Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text + where);
            Application.Log(text, stack ?? "", type);
        }
    }
}

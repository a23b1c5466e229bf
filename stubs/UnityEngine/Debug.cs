// Stand-in for UnityEngine.Debug: prints to the console; errors and exceptions are also counted on the loop.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// The context object is ignored here and in the other context overloads. Unity uses it to
        /// link the message to that object in the editor.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            string stack = message is Exception e ? e.StackTrace ?? "" : "";
            if (message is Exception ex) text = ex.GetType().Name + ": " + ex.Message;
            if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert) Loop.errors++;
            string prefix = type == LogType.Log ? "" : "[" + type.ToString().ToLowerInvariant() + "] ";
            Console.WriteLine(prefix + text + (type == LogType.Exception ? Environment.NewLine + stack : ""));
            Application.Logged(text, stack, type);
        }
    }
}

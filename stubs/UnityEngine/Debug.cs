// Stand-in for the Unity engine's Debug log (UnityEngine).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly object s_lock = new object();

        private static void Write(string prefix, object message)
        {
            lock (s_lock)
            {
                Console.Out.WriteLine(prefix + (message?.ToString() ?? "Null"));
            }
        }

        public static void Log(object message) => Write("", message);

        public static void Log(object message, Object context) => Write("", message);

        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));

        public static void LogWarning(object message) => Write("[warning] ", message);

        public static void LogWarning(object message, Object context) => Write("[warning] ", message);

        public static void LogError(object message) => Write("[error] ", message);

        public static void LogError(object message, Object context) => Write("[error] ", message);

        public static void LogErrorFormat(string format, params object[] args) => Write("[error] ", string.Format(format, args));

        public static void LogException(Exception exception) => Write("[exception] ", exception);

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }
}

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

        public static void LogWarning(object message) => Write("[warning] ", message);

        public static void LogError(object message) => Write("[error] ", message);

        /// <summary>
        /// Internal here; Unity's LogException is public.
        /// </summary>
        internal static void LogException(Exception exception) => Write("[exception] ", exception);
    }
}

// Stand-in for UnityEngine.Time and Debug (Unity isn't available here). Engine.Step moves the
// clock.
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float fixedDeltaTime = 0.02f;

        /// <summary>The game time stepped since the process started, kept exactly.</summary>
        internal static double stepped;
    }

    public enum LogType { Error = 0, Log = 3 }

    public static class Debug
    {
        public static void Log(object message) { Write(message, LogType.Log); }
        public static void LogError(object message) { Write(message, LogType.Error); }

        static void Write(object message, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
            Application.RaiseLog(text, type);
        }
    }
}

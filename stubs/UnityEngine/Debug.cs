// Stand-in for the Unity engine (UnityEngine.Debug): log lines go to the console of the host.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool developerConsoleVisible { get; set; }

        public static bool isDebugBuild
        {
            get { return true; }
        }

        public static void Log(object message)
        {
            Write("Log", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning", message);
        }

        public static void LogError(object message)
        {
            Write("Error", message);
        }

        public static void LogException(Exception exception)
        {
            Write("Exception", exception);
        }

        /// <summary>The host turns the log off or sends it elsewhere (Player prints to stderr).</summary>
        public static Action<string, string> logHandler = (level, text) => Console.Error.WriteLine("[" + level + "] " + text);

        private static void Write(string level, object message)
        {
            if (logHandler != null)
            {
                logHandler(level, message == null ? "Null" : message.ToString());
            }
        }
    }
}

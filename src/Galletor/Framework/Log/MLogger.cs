/*
 * Filters log messages by a flag mask and prefixes them with the user id. Messages go to the
 * configured outputs, or to the Unity console by severity when Init has not supplied any.
 */
using System;

namespace Galletor.Framework.Log
{
    /// <summary>
    /// Values are single bits, so a mask such as Warning | Error enables several levels at once.
    /// </summary>
    [Flags]
    public enum LogLevel
    {
        None = 0,
        Info = 1,
        Warning = 2,
        Error = 4,
        Exception = 8,
        Custom = 16,
        All = Info | Warning | Error | Exception | Custom
    }

    /// <summary>
    /// 日志输出目标
    /// </summary>
    public interface ILog
    {
        void Write(LogLevel level, string message, object context);
    }

    /// <summary>
    /// 游戏日志：按等级过滤后交给各个输出目标，未初始化时写到 Unity 控制台
    /// </summary>
    public static class MLogger
    {
        /// <summary>
        /// Everything is enabled until Init sets a mask.
        /// </summary>
        private static LogLevel _level = LogLevel.All;
        private static ILog[] _logs;
        private static string _uid = string.Empty;

        public static void Init(LogLevel level, ILog[] logs)
        {
            _level = level;
            _logs = logs;
        }

        public static void SetUid(string uid)
        {
            // Null is stored as empty, which turns the prefix off.
            _uid = uid ?? string.Empty;
        }

        public static void Log(object message, object context = null)
        {
            Write(LogLevel.Info, message, context);
        }

        public static void Debug(string format, params object[] args)
        {
            // Formatting happens before the level check, so a bad format string throws even when
            // Info is disabled.
            Write(LogLevel.Info, string.Format(format, args), null);
        }

        public static void LogWarning(object message, object context = null)
        {
            Write(LogLevel.Warning, message, context);
        }

        public static void LogError(object message, object context = null)
        {
            Write(LogLevel.Error, message, context);
        }

        public static void LogException(Exception exception, object context = null)
        {
            Write(LogLevel.Exception, exception, context);
        }

        public static void LogCustom(object message, object context = null)
        {
            Write(LogLevel.Custom, message, context);
        }

        private static void Write(LogLevel level, object message, object context)
        {
            // Example: after Init(Warning | Error, ...), Log and LogCustom are dropped, while
            // LogWarning passes.
            if ((_level & level) == 0)
            {
                return;
            }
            // Example: uid "42" and message "hi" give "[42] hi".
            string text = (_uid.Length > 0 ? "[" + _uid + "] " : string.Empty) + message;
            // A null array falls back to the console; an empty array sends the message nowhere.
            if (_logs == null)
            {
                if (level == LogLevel.Error || level == LogLevel.Exception)
                {
                    UnityEngine.Debug.LogError(text);
                }
                else if (level == LogLevel.Warning)
                {
                    UnityEngine.Debug.LogWarning(text);
                }
                else
                {
                    // Info and Custom both land here.
                    UnityEngine.Debug.Log(text);
                }
                return;
            }
            foreach (ILog log in _logs)
            {
                log.Write(level, text, context);
            }
        }
    }
}

/*
 * Keeps the most recent log lines, each prefixed with its level, in a bounded list for an
 * on-screen log window.
 */
using System.Collections.Generic;

namespace Galletor.Framework.Log
{
    /// <summary>
    /// 屏幕日志窗口的内容：保留最近的日志行（等级 + 文字），窗口按顺序显示
    /// </summary>
    public class UnityWindowLog : ILog
    {
        public const int MaxLines = 100;

        private readonly List<string> mLines = new List<string>();

        public void Write(LogLevel level, string message, object context)
        {
            mLines.Add("[" + level + "] " + message);
            if (mLines.Count > MaxLines)
            {
                // Adding the 101st line drops the oldest, so the list never holds more than 100.
                mLines.RemoveAt(0);
            }
        }
    }
}

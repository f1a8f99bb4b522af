using UnityEngine;
using Galletor.Framework.Log;

// 放在 Galletor 下：`using UnityConsoleLog;` 让全局命名空间里也有一个 UnityConsoleLog，
// 只有外层命名空间里的类型会先于它被找到（TestLog 在 Galletor.Test.TestLog 里 new UnityConsoleLog()）
namespace Galletor
{
    /// <summary>
    /// 日志输出到 Unity 控制台：按等级用 Log / LogWarning / LogError
    /// </summary>
    public class UnityConsoleLog : ILog
    {
        /// <summary>
        /// context is ignored. Error and Exception go to LogError; every other level, known or not,
        /// goes to Debug.Log.
        /// </summary>
        public void Write(LogLevel level, string message, object context)
        {
            switch (level)
            {
                case LogLevel.Error:
                case LogLevel.Exception:
                    Debug.LogError(message);
                    break;
                case LogLevel.Warning:
                    Debug.LogWarning(message);
                    break;
                default:
                    Debug.Log(message);
                    break;
            }
        }
    }
}

/*
 * Converts between second-based Unix timestamps and local DateTime values through a UTC epoch, and
 * formats a second count as a two-digit hours:minutes:seconds countdown.
 */
using System;

namespace Galletor.Hunter.Framework.Util
{
    /// <summary>
    /// 时间戳（秒）与本地时间的换算、倒计时格式化
    /// </summary>
    public class TimeUtil
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// 时间戳（秒）转本地时间
        /// </summary>
        public static DateTime TimestampDateTime(long timestamp)
        {
            return Epoch.AddSeconds(timestamp).ToLocalTime();
        }

        /// <summary>
        /// 本地时间转时间戳（秒）
        /// </summary>
        public static int DateTimeToTimestamp(DateTime time)
        {
            return (int)(time.ToUniversalTime() - Epoch).TotalSeconds;
        }

        /// <summary>
        /// 秒数格式化为 时:分:秒，负数返回空串
        /// </summary>
        public static string FormatSeconds(int seconds)
        {
            if (seconds < 0)
            {
                return string.Empty;
            }
            // Hours are not wrapped at 24, so 90061 seconds gives 25:01:01; D2 only pads, so
            // 360000 seconds gives 100:00:00.
            return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds % 3600 / 60, seconds % 60);
        }
    }
}

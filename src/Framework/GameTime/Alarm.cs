/*
 * A one-shot callback scheduled for a server time in milliseconds.
 */
using System;

namespace Galletor.Hunter.Framework.GameTime
{
    /// <summary>
    /// 闹钟：服务器时间到 Time（毫秒）时回调一次；交给 TimeManager.Instance.RegisterAlarm 才会响
    /// </summary>
    public class Alarm
    {
        public Alarm(long time, Action callback)
        {
            this.Time = time;
            this.Callback = callback;
        }

        /// <summary>响的时刻：服务器时间，毫秒</summary>
        public long Time { get; private set; }

        public Action Callback { get; private set; }
    }
}

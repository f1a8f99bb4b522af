/*
 * Keeps game time and drives per-frame callbacks. Local time is the UTC epoch milliseconds at type
 * load plus realtimeSinceStartup. Server time adds an offset that SyncServerTime sets again from
 * each server timestamp. Update fires every alarm whose time has arrived and then ticks every
 * registered ITick, iterating copies so callbacks may register or unregister entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.Framework.GameTime
{
    /// <summary>
    /// 游戏时间：本地时间按帧走（启动时刻 + 运行时长），服务器时间 = 本地时间 + 与服务器的差（每次应答的 ct 校准）；
    /// 每帧让到点的闹钟响、调用注册的 ITick
    /// </summary>
    [SingletonMono(Hierarchy = "Framework")]
    public class TimeManager : MonoBehaviour
    {
        /// <summary>
        /// Taken once when the type is first used, so local time never follows later changes to the
        /// system clock.
        /// </summary>
        private static readonly long mStartupMs = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;

        /// <summary>服务器时间 - 本地时间，毫秒</summary>
        private static long mServerOffsetMs;

        /// <summary>注册时间（秒），登录后由服务器给出</summary>
        public static int regTime;

        /// <summary>过期时间（秒），登录后由服务器给出</summary>
        public static int overTime;

        private readonly List<Alarm> mAlarms = new List<Alarm>();
        private readonly List<ITick> mTicks = new List<ITick>();

        public static TimeManager Instance
        {
            get { return SingletonMono.GetInstance<TimeManager>(); }
        }

        /// <summary>本地时间，毫秒</summary>
        public static long NowLocalMs
        {
            // realtimeSinceStartup is unaffected by timeScale and pauses, so local time keeps
            // moving with real time.
            get { return mStartupMs + (long)(UnityEngine.Time.realtimeSinceStartup * 1000); }
        }

        /// <summary>服务器时间，毫秒</summary>
        public static long NowServerMs
        {
            get { return NowLocalMs + mServerOffsetMs; }
        }

        /// <summary>服务器时间，秒</summary>
        public static int NowServer
        {
            get { return (int)(NowServerMs / 1000); }
        }

        /// <summary>按服务器时间（秒）校准；0 表示应答里没有时间</summary>
        public static void SyncServerTime(int serverTime)
        {
            if (serverTime <= 0)
                return;

            // Server 1000 s against a local 995,000 ms gives an offset of 5,000 ms, so NowServerMs
            // then equals 1,000,000.
            mServerOffsetMs = serverTime * 1000L - NowLocalMs;
        }

        public void RegisterAlarm(Alarm alarm)
        {
            // Null and duplicate registrations are ignored.
            if (alarm != null && !this.mAlarms.Contains(alarm))
                this.mAlarms.Add(alarm);
        }

        public void UnRegisterAlarm(Alarm alarm)
        {
            this.mAlarms.Remove(alarm);
        }

        public void RegisterTick(ITick tick)
        {
            if (tick != null && !this.mTicks.Contains(tick))
                this.mTicks.Add(tick);
        }

        public void UnRegisterTick(ITick tick)
        {
            this.mTicks.Remove(tick);
        }

        protected void Update()
        {
            long now = NowServerMs;
            foreach (Alarm alarm in this.mAlarms.ToArray())
            {
                // Alarms due at or before now fire once. Remove returns false if an earlier
                // callback this frame already unregistered the alarm, and that alarm is skipped.
                if (alarm.Time > now || !this.mAlarms.Remove(alarm))
                    continue;

                try
                {
                    if (alarm.Callback != null)
                        alarm.Callback();
                }
                catch (Exception e)
                {
                    // A throwing callback is logged, and the other alarms and ticks still run.
                    MLogger.LogException(e);
                }
            }

            foreach (ITick tick in this.mTicks.ToArray())
            {
                // Ticks unregistered during this frame are skipped; ticks added this frame start
                // on the next frame.
                if (this.mTicks.Contains(tick))
                    tick.Tick(UnityEngine.Time.deltaTime);
            }
        }
    }
}

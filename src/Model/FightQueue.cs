/*
 * Plays queued fights one at a time. Add enqueues a play action and starts it at once only when
 * nothing is showing; after each fight the player must call ShowNext(true) to start the next one.
 * Each entry carries a continue flag. When the queue runs dry after a fight, IsShowing stays true
 * if that fight's flag was set, so new arrivals wait in the queue instead of starting at once.
 */
using System;
using System.Collections.Generic;

namespace Galletor.Hunter.Model
{
    /// <summary>
    /// 聊天服务器通知来的战斗排队播放（屠宰场、场景副本、领地战）：没在播时马上播，播完一场再播下一场；
    /// 后面还有战斗(isContinue)时保持播放状态，等待新战斗
    /// </summary>
    public class FightQueue
    {
        private readonly Queue<KeyValuePair<Action, bool>> _fights = new Queue<KeyValuePair<Action, bool>>();
        private bool _isShowing;
        private bool _lastContinue;

        public bool IsShowing
        {
            get { return _isShowing; }
        }

        /// <summary>
        /// 排队一场战斗，play 播放它
        /// </summary>
        public void Add(Action play, bool isContinue)
        {
            _fights.Enqueue(new KeyValuePair<Action, bool>(play, isContinue));
            if (!_isShowing)
            {
                ShowNext(false);
            }
        }

        /// <summary>
        /// 播放下一场战斗；没有则返回false
        /// isNext: 上一场刚播完时为true
        /// </summary>
        public bool ShowNext(bool isNext)
        {
            if (_fights.Count == 0)
            {
                if (isNext)
                {
                    // With the queue empty after a fight, IsShowing copies the last fight's flag.
                    // For example, with the flag true it stays true, so the next Add only enqueues
                    // and waits for a ShowNext call.
                    _isShowing = _lastContinue;
                }
                return false;
            }
            KeyValuePair<Action, bool> fight = _fights.Dequeue();
            // Set before the action runs, so an Add made from inside that action only enqueues.
            _isShowing = true;
            _lastContinue = fight.Value;
            fight.Key();
            return true;
        }

        /// <summary>
        /// 退出登录时清空
        /// </summary>
        public void Clear()
        {
            _fights.Clear();
            _isShowing = false;
            _lastContinue = false;
        }
    }
}

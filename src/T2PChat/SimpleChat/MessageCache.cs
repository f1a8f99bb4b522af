/*
 * Keeps the most recent chat messages in arrival order and drops the oldest once the count exceeds
 * the cap.
 */
using System.Collections.Generic;

namespace T2PChat.SimpleChat
{
    /// <summary>
    /// 最近的聊天消息，最多保留 MaxCount 条
    /// </summary>
    public class MessageCache
    {
        private const int MaxCount = 100;

        private readonly List<ChatMessage> mMessages = new List<ChatMessage>();

        /// <summary>
        /// Returns the internal list itself, not a copy, so callers see later adds and removals.
        /// </summary>
        public List<ChatMessage> Messages
        {
            get { return mMessages; }
        }

        public void Add(ChatMessage message)
        {
            mMessages.Add(message);
            // Only one item is added per call, so a single removal keeps the count at 100 or
            // fewer. The 101st add drops index 0.
            if (mMessages.Count > MaxCount)
            {
                mMessages.RemoveAt(0);
            }
        }

        public void Clear()
        {
            mMessages.Clear();
        }
    }
}

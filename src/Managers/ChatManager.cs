/*
 * Extends the chat client so every incoming message is stored in a per-channel cache before the
 * base class handles it. World and league each have a single cache, and whispers get one cache per
 * peer id, created on demand. OnWhisperMessage records which peer the current whisper belongs to,
 * and the Whisper case of OnNewChatMessage files the message under that recorded id.
 */
using System.Collections.Generic;
using Galletor.Hunter.Framework.Common;
using T2PChat.Data.Messages;
using T2PChat.SimpleChat;

namespace Galletor.Hunter.Managers
{
    /// <summary>
    /// 游戏的聊天客户端：世界、军团和每个私聊对象的消息分别缓存，供聊天界面显示
    /// </summary>
    [SingletonMono]
    public class ChatManager : SimpleChatClient
    {
        private readonly MessageCache mWorldChatCache = new MessageCache();
        private readonly MessageCache mLeagueChatCache = new MessageCache();
        private readonly Dictionary<string, MessageCache> mWhisperUsers = new Dictionary<string, MessageCache>();
        /// <summary>
        /// The peer of the whisper being processed; read by the Whisper case below.
        /// </summary>
        private string mWhisperUserId;

        public static ChatManager Instance
        {
            get { return SingletonMono.GetInstance<ChatManager>(); }
        }

        public MessageCache WorldChatCache
        {
            get { return mWorldChatCache; }
        }

        public MessageCache LeagueChatCache
        {
            get { return mLeagueChatCache; }
        }

        /// <summary>
        /// 与某个用户的私聊消息
        /// </summary>
        public MessageCache GetWisperUserById(string userId)
        {
            MessageCache cache;
            // Looking up an unknown id creates and keeps an empty cache, so the result is never
            // null.
            if (!mWhisperUsers.TryGetValue(userId, out cache))
            {
                cache = new MessageCache();
                mWhisperUsers.Add(userId, cache);
            }

            return cache;
        }

        protected override void ClearCache()
        {
            MessageCache.Clear();
            mWorldChatCache.Clear();
            mLeagueChatCache.Clear();
            // After this, whisper caches are rebuilt lazily as messages arrive or ids are
            // requested.
            mWhisperUsers.Clear();
        }

        protected override void OnWhisperMessage(WhisperMessageResponse message)
        {
            // 自己发出的私聊由服务器以 "~" 开头回送：对方是接收者
            mWhisperUserId = message.Content.StartsWith("~") ? message.ToUserId : message.FromUserId;
            base.OnWhisperMessage(message);
        }

        // 先放进频道缓存，再通知界面（界面收到通知时从缓存里取消息显示）
        protected override void OnNewChatMessage(ChatMessage message)
        {
            switch (message.Channel)
            {
                case ChatChannel.World:
                    mWorldChatCache.Add(message);
                    break;
                case ChatChannel.League:
                    mLeagueChatCache.Add(message);
                    break;
                case ChatChannel.Whisper:
                    // Uses the id recorded by the most recent OnWhisperMessage, so the two calls
                    // must come in that order.
                    GetWisperUserById(mWhisperUserId).Add(message);
                    break;
                case ChatChannel.System:
                    // 全频道系统消息
                    mWorldChatCache.Add(message);
                    mLeagueChatCache.Add(message);
                    break;
            }
            // The base call comes last, so the cache is already updated when the UI is notified.
            base.OnNewChatMessage(message);
        }
    }
}

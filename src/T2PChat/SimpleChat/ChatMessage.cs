/*
 * Plain data for one chat line shown in the UI: channel, text, sender and receiver, time and type.
 * It has no behavior of its own.
 */
using System;
using T2PChat.Data;

namespace T2PChat.SimpleChat
{
    /// <summary>
    /// 界面显示用的一条聊天消息
    /// </summary>
    public class ChatMessage
    {
        public ChatChannel Channel { get; set; }
        public string Content { get; set; }
        public bool IsSystem { get; set; }
        public string ReceiverName { get; set; }
        public string SenderId { get; set; }
        public string SenderName { get; set; }
        public DateTime Time { get; set; }
        public ChatMessageType Type { get; set; }
    }
}

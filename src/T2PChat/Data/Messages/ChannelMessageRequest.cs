/*
 * Client request that posts text to a named channel. The payload is the message type as an int,
 * then the channel name, then the content; the base OnSerialize in Message writes nothing, so the
 * type comes first.
 */
using T2PChat.Data.Protocols;
using T2PChat.IO;

namespace T2PChat.Data.Messages
{
    /// <summary>
    /// 频道聊天请求 客户端===>服务端
    /// </summary>
    [Protocol(110)]
    public class ChannelMessageRequest : Message
    {
        /// <summary>
        /// 频道名
        /// </summary>
        public string ChannelName { get; set; }
        /// <summary>
        /// 发送内容
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 消息类型
        /// </summary>
        public ChatMessageType MessageType { get; set; }

        protected override void OnSerialize(MessageWriter writer)
        {
            base.OnSerialize(writer);
            writer.Write((int)MessageType);
            writer.Write(ChannelName);
            writer.Write(Content);
        }
    }
}

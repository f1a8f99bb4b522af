/*
 * Server-to-client private chat message with protocol id 113; OnDeserialize fills its properties
 * from the reader in wire order.
 */
using T2PChat.Data.Protocols;
using T2PChat.IO;

namespace T2PChat.Data.Messages
{
    /// <summary>
    /// 私聊返回 服务端===>客户端（发给接收者；发送者收到内容以 "~" 开头的回送）
    /// </summary>
    [Protocol(113)]
    public class WhisperMessageResponse : Message
    {
        /// <summary>
        /// 内容
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 发送者ID
        /// </summary>
        public string FromUserId { get; set; }
        /// <summary>
        /// 发送者昵称
        /// </summary>
        public string FromUserName { get; set; }
        /// <summary>
        /// 信息类型
        /// </summary>
        public ChatMessageType MessageType { get; set; }
        /// <summary>
        /// 接受者ID
        /// </summary>
        public string ToUserId { get; set; }
        /// <summary>
        /// 接受者昵称
        /// </summary>
        public string ToUserName { get; set; }

        protected override void OnDeserialize(MessageReader reader)
        {
            // Fields must be read in exactly this order: an Int32 type, then sender id, sender
            // name, receiver id, receiver name and content. This differs from the property order,
            // and changing it misaligns every later field; any Int32 is cast to ChatMessageType
            // without a check.
            MessageType = (ChatMessageType)reader.ReadInt32();
            FromUserId = reader.ReadString();
            FromUserName = reader.ReadString();
            ToUserId = reader.ReadString();
            ToUserName = reader.ReadString();
            Content = reader.ReadString();
        }
    }
}

/*
 * Server error reply whose only payload is one byte, read as a ChatErrorCode; ChatClient
 * disconnects on LoginDuplicated.
 */
using T2PChat.Data.Protocols;
using T2PChat.IO;

namespace T2PChat.Data.Messages
{
    /// <summary>
    /// 普通聊天错误返回 服务端===>客户端
    /// </summary>
    [Protocol(5)]
    public class ChatErrorResponse : Message
    {
        /// <summary>
        /// 错误码
        /// </summary>
        public ChatErrorCode Code { get; set; }

        protected override void OnDeserialize(MessageReader reader)
        {
            Code = (ChatErrorCode)reader.ReadByte();
        }
    }
}

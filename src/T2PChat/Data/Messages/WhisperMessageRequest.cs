/*
 * Client request for a private message to one user. OnSerialize writes the integer literal 101
 * first, whatever the instance holds, followed by the recipient id and the content.
 */
using T2PChat.Data.Protocols;
using T2PChat.IO;

namespace T2PChat.Data.Messages
{
    /// <summary>
    /// 私聊请求 客户端===》服务器
    /// </summary>
    [Protocol(111)]
    public class WhisperMessageRequest : Message
    {
        /// <summary>
        /// 发送内容
        /// </summary>
        public string Content { get; set; }
        /// <summary>
        /// 接受者Id
        /// </summary>
        public string ToUserId { get; set; }

        protected override void OnSerialize(MessageWriter writer)
        {
            writer.Write(101);
            writer.Write(ToUserId);
            writer.Write(Content);
        }
    }
}

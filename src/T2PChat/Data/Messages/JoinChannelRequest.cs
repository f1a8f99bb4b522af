/*
 * Client request to join a channel; the payload is only the channel name, written as one string.
 */
using T2PChat.Data.Protocols;
using T2PChat.IO;

namespace T2PChat.Data.Messages
{
    /// <summary>
    /// 聊天加入频道 客户端===》 服务器
    /// </summary>
    [Protocol(107)]
    public class JoinChannelRequest : Message
    {
        /// <summary>
        /// 加入的频道名 
        /// </summary>
        public string ChannelName { get; set; }

        protected override void OnSerialize(MessageWriter writer)
        {
            writer.Write(ChannelName);
        }
    }
}

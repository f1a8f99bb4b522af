/*
 * Client request for a channel's past messages; the payload is only the channel name, as one
 * string.
 */
using T2PChat.Data.Protocols;
using T2PChat.IO;

namespace T2PChat.Data.Messages
{
    /// <summary>
    /// 查询历史消息 
    /// </summary>
    [Protocol(121)]
    public class QueryHistoryMessageRequest : Message
    {
        /// <summary>
        /// 频道名
        /// </summary>
        public string ChannelName { get; set; }

        protected override void OnSerialize(MessageWriter writer)
        {
            writer.Write(ChannelName);
        }
    }
}

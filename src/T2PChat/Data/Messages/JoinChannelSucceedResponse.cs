/*
 * Server reply confirming a channel join; the payload is a single string read as the channel name.
 */
using T2PChat.Data.Protocols;
using T2PChat.IO;

namespace T2PChat.Data.Messages
{
    /// <summary>
    /// 加入频道成功返回
    /// </summary>
    [Protocol(108)]
    public class JoinChannelSucceedResponse : Message
    {
        /// <summary>
        /// 频道名
        /// </summary>
        public string ChannelName { get; set; }

        protected override void OnDeserialize(MessageReader reader)
        {
            ChannelName = reader.ReadString();
        }
    }
}

using T2PChat.Data.Protocols;
using T2PChat.IO;

namespace T2PChat.Data.Messages
{
    /// <summary>
    /// 禁言回复
    /// </summary>
    [Protocol(117)]
    public class BanResponse : Message
    {
    }
}

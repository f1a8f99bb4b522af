using T2PChat.Data.Protocols;

namespace T2PChat.Data.Messages
{
    /// <summary>
    /// 心跳 客户端===》服务器
    /// </summary>
    [Protocol(1)]
    public class HeartbeatRequest : Message
    {
    }
}

using T2PChat.Data.Protocols;

namespace T2PChat.Data.Messages
{
    /// <summary>
    /// 心跳返回 服务端===》客户端
    /// </summary>
    [Protocol(2)]
    public class HeartbeatResponse : Message
    {
    }
}

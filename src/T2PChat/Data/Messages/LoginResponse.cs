using T2PChat.Data.Protocols;

namespace T2PChat.Data.Messages
{
    /// <summary>
    /// 登录返回 服务端===》客户端
    /// </summary>
    [Protocol(101)]
    public class LoginResponse : Message
    {
    }
}

/*
 * Login request that ChatClient.Connect builds from its config. The fields are written in the
 * order server key, user id, then nickname, which differs from the order the properties are
 * declared in.
 */
using T2PChat.Data.Protocols;
using T2PChat.IO;

namespace T2PChat.Data.Messages
{
    /// <summary>
    /// 登陆请求 客户端==》服务器
    /// </summary>
    [Protocol(100)]
    public class LoginRequest : Message
    {
        /// <summary>
        /// 昵称
        /// </summary>
        public string Nickname { get; set; }
        /// <summary>
        /// 服务端key
        /// </summary>
        public string ServerKey { get; set; }
        /// <summary>
        /// 用户Id
        /// </summary>
        public string UserId { get; set; }

        protected override void OnSerialize(MessageWriter writer)
        {
            writer.Write(ServerKey);
            writer.Write(UserId);
            writer.Write(Nickname);
        }
    }
}

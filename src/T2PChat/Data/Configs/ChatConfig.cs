/*
 * Plain settings holder with no checks of its own, so whatever values the game fills in are used
 * as given.
 */
namespace T2PChat.Data.Configs
{
    /// <summary>
    /// 聊天服务器配置，由游戏按登录返回的服务器信息填写
    /// </summary>
    public class ChatConfig
    {
        /// <summary>
        /// 心跳间隔（秒）
        /// </summary>
        public float HeartbeatInterval { get; set; }
        public string Host { get; set; }
        public string Nickname { get; set; }
        public int Port { get; set; }
        public string ServerKey { get; set; }
        public string UserId { get; set; }
    }
}

/*
 * Chat channels for a message. The values follow declaration order, with World as 0.
 */
namespace T2PChat.SimpleChat
{
    /// <summary>
    /// 聊天频道
    /// </summary>
    public enum ChatChannel
    {
        World,
        League,
        Whisper,
        System
    }
}

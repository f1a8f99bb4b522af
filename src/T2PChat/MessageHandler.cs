/*
 * Typed callback for one message class; AddListener wraps it so that Process can call it with the
 * base Message type.
 */
using T2PChat.Data.Messages;

namespace T2PChat
{
    public delegate void MessageHandler<T>(T message) where T : Message;
}

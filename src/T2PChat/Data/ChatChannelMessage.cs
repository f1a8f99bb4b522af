/*
 * Declares a chat message type with no fields or behavior.
 */
namespace T2PChat.Data
{
    public class ChatMessage
    {
    }
}

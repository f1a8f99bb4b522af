/*
 * Dispatches each received message to the handlers registered for its exact runtime type, in the
 * order they were added. AddListener stores each typed handler in a wrapper that takes Message,
 * and Process looks up the list by message.GetType().
 */
using System;
using System.Collections.Generic;
using T2PChat.Data.Messages;

namespace T2PChat
{
    /// <summary>
    /// 把收到的消息按类型分发给登记的处理函数（按登记顺序）
    /// </summary>
    public class MessageProcessor
    {
        private readonly Dictionary<Type, List<Action<Message>>> mHandlers = new Dictionary<Type, List<Action<Message>>>();

        public void AddListener<T>(MessageHandler<T> handler) where T : Message
        {
            List<Action<Message>> handlers;
            if (!mHandlers.TryGetValue(typeof(T), out handlers))
            {
                handlers = new List<Action<Message>>();
                mHandlers.Add(typeof(T), handlers);
            }

            // The cast cannot fail because Process picks this list only when the runtime type
            // equals typeof(T).
            handlers.Add(message => handler((T)message));
        }

        public void Process(Message message)
        {
            List<Action<Message>> handlers;
            // The match is by exact type, so handlers registered for a base class never see
            // subclass messages. A null message throws here.
            if (!mHandlers.TryGetValue(message.GetType(), out handlers))
            {
                return;
            }

            // Iterating over a copy lets a handler add listeners during dispatch without modifying
            // the list being enumerated. Those new listeners run from the next message on.
            foreach (var handler in handlers.ToArray())
            {
                handler(message);
            }
        }
    }
}

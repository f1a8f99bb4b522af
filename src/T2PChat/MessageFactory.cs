/*
 * Maps protocol op codes to message classes and builds empty messages from them. The constructor
 * scans the assembly that defines Message once, and Create only reads that table, so a caller gets
 * a new instance to fill, or null for an op code that was never registered.
 */
using System;
using System.Collections.Generic;
using T2PChat.Data.Messages;
using T2PChat.Data.Protocols;

namespace T2PChat
{
    /// <summary>
    /// 按协议号创建消息：登记本程序集中所有带 [Protocol] 的消息类
    /// </summary>
    public class MessageFactory
    {
        private readonly Dictionary<ushort, Type> mMessageTypes = new Dictionary<ushort, Type>();

        public MessageFactory()
        {
            foreach (var type in typeof(Message).Assembly.GetTypes())
            {
                if (type.IsAbstract || !typeof(Message).IsAssignableFrom(type))
                {
                    continue;
                }

                var attributes = type.GetCustomAttributes(typeof(ProtocolAttribute), false);
                // Inherited attributes are not looked up, so each subclass needs its own
                // [Protocol]. If two types share an op code, the one enumerated last wins because
                // the indexer overwrites.
                if (attributes.Length == 1)
                {
                    mMessageTypes[((ProtocolAttribute)attributes[0]).OpCode] = type;
                }
            }
        }

        public Message Create(ushort opCode)
        {
            Type type;
            // Activator needs a public parameterless constructor on the registered type.
            return mMessageTypes.TryGetValue(opCode, out type) ? (Message)Activator.CreateInstance(type) : null;
        }
    }
}

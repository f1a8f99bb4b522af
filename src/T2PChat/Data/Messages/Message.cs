/*
 * Base for every chat packet. A type's opcode comes from its single Protocol attribute and is
 * cached per type after the first lookup. Subclasses override OnSerialize and OnDeserialize to
 * write or read their fields through a stream over a byte array, and any direction left without an
 * override carries no payload.
 */
using T2PChat.Data.Protocols;
using T2PChat.IO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace T2PChat.Data.Messages
{
    public abstract class Message
    {
        private static readonly Dictionary<Type, ushort> mOpCodeCache = new Dictionary<Type, ushort>();

        /// <summary>
        /// Throws when the concrete type has no Protocol attribute or has more than one; inherited
        /// attributes are not counted, so every subclass needs its own.
        /// </summary>
        public ushort OpCode
        {
            get
            {
                ushort opCode;
                var type = GetType();
                if (mOpCodeCache.TryGetValue(type, out opCode))
                {
                    return opCode;
                }

                var attributes = type.GetCustomAttributes(typeof(ProtocolAttribute), false);
                if (attributes.Length != 1)
                {
                    throw new Exception("Invalid message");
                }

                var protocolAttribute = (ProtocolAttribute)attributes[0];
                mOpCodeCache.Add(type, protocolAttribute.OpCode);
                return protocolAttribute.OpCode;
            }
        }

        public void Deserialize(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
            {
                var reader = new MessageReader(stream);
                OnDeserialize(reader);
            }
        }

        public byte[] Serialize()
        {
            using (var stream = new MemoryStream())
            {
                var writer = new MessageWriter(stream);
                OnSerialize(writer);

                var bytes = stream.ToArray();
                return bytes;
            }
        }

        protected virtual void OnDeserialize(MessageReader reader)
        {
        }

        protected virtual void OnSerialize(MessageWriter writer)
        {
        }
    }
}

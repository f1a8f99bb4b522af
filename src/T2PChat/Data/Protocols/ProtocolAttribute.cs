/*
 * Tags a message class with its 16-bit protocol number. Inherited is false, so a subclass does not
 * take its base class's number.
 */
using System;

namespace T2PChat.Data.Protocols
{
    /// <summary>
    /// 消息协议号
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class ProtocolAttribute : Attribute
    {
        public ProtocolAttribute(ushort opCode)
        {
            OpCode = opCode;
        }

        public ushort OpCode { get; private set; }
    }
}

/*
 * Writes each field straight to the wrapped stream with no buffering of its own, breaking every
 * multi-byte value down to single WriteByte calls.
 */
using System.IO;
using System.Text;

namespace T2PChat.IO
{
    /// <summary>
    /// 消息字段写入：网络字节序（大端），字符串为 2 字节长度 + UTF-8
    /// </summary>
    public class MessageWriter
    {
        private readonly Stream mStream;

        public MessageWriter(Stream stream)
        {
            mStream = stream;
        }

        public void Write(byte value)
        {
            mStream.WriteByte(value);
        }

        public void Write(ushort value)
        {
            Write((byte)(value >> 8));
            Write((byte)value);
        }

        public void Write(int value)
        {
            // The ushort casts keep 16 bits each, so 0x00010002 is written as 00 01 00 02.
            Write((ushort)(value >> 16));
            Write((ushort)value);
        }

        public void Write(string value)
        {
            // A null string is written the same as an empty one, just a zero length, so the reader
            // gets back an empty string, not null.
            var bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            Write((ushort)bytes.Length);
            mStream.Write(bytes, 0, bytes.Length);
        }
    }
}

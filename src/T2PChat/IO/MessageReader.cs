/*
 * Reads the fields MessageWriter wrote, high byte first. An int is built from two 16-bit halves,
 * and a string from a 16-bit byte count followed by that many UTF-8 bytes.
 */
using System.IO;
using System.Text;

namespace T2PChat.IO
{
    /// <summary>
    /// 消息字段读取，与 MessageWriter 的编码对应
    /// </summary>
    public class MessageReader
    {
        private readonly Stream mStream;

        public MessageReader(Stream stream)
        {
            mStream = stream;
        }

        public byte ReadByte()
        {
            var value = mStream.ReadByte();
            // Stream.ReadByte returns -1 at the end of the stream, and that becomes
            // EndOfStreamException, so a short message fails instead of yielding zeros.
            if (value < 0)
            {
                throw new EndOfStreamException();
            }

            return (byte)value;
        }

        public ushort ReadUInt16()
        {
            // C# evaluates the left operand first, so the first byte read is the high byte: bytes
            // 0x01 0x02 give 0x0102 = 258.
            return (ushort)((ReadByte() << 8) | ReadByte());
        }

        public int ReadInt32()
        {
            return (ReadUInt16() << 16) | ReadUInt16();
        }

        public string ReadString()
        {
            var bytes = new byte[ReadUInt16()];
            // ReadExactly throws if fewer bytes remain than the length prefix says.
            mStream.ReadExactly(bytes, 0, bytes.Length);
            return Encoding.UTF8.GetString(bytes);
        }
    }
}

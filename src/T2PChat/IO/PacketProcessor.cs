/*
 * Owns one TcpClient for chat. Connect replaces any earlier connection, and Send frames a message
 * and sends it at once. Update is polled each frame: it drains every byte the socket has ready
 * into mReceived, then peels whole packets off its front through nextMessage, builds each one with
 * the MessageFactory and hands it to the MessageProcessor. Partial packets stay buffered until
 * later calls bring the rest. A socket error or a closed peer ends in Disconnect, which also drops
 * any buffered bytes.
 */
using System;
using System.IO;
using System.Net.Sockets;
using T2PChat.Data.Messages;
using UnityEngine;

namespace T2PChat.IO
{
    /// <summary>
    /// TCP 收发：每个包为 [Int32 长度(协议号+消息体)][UInt16 协议号][消息体]，均为大端。
    /// 收到的数据留在缓冲里，由 Update（主线程每帧）拆包并分发
    /// </summary>
    public class PacketProcessor
    {
        /// <summary>
        /// Int32 length (4 bytes) plus UInt16 opcode (2 bytes); the length counts the opcode and
        /// body but not itself.
        /// </summary>
        private const int HeaderSize = 6;

        private readonly MessageFactory mMessageFactory;
        private readonly MessageProcessor mMessageProcessor;
        /// <summary>
        /// Scratch space for one Receive call; its bytes are copied into mReceived right away.
        /// </summary>
        private readonly byte[] mReceiveBuffer = new byte[8192];
        /// <summary>
        /// Received bytes not yet parsed, kept so that its first byte is always the start of a
        /// packet.
        /// </summary>
        private readonly MemoryStream mReceived = new MemoryStream();
        private TcpClient mClient;

        public PacketProcessor(MessageFactory messageFactory, MessageProcessor messageProcessor)
        {
            mMessageFactory = messageFactory;
            mMessageProcessor = messageProcessor;
        }

        public bool IsConnected
        {
            get { return mClient != null && mClient.Connected; }
        }

        public bool Connect(string host, int port)
        {
            // Closing the old client and clearing its partial packet first means bytes from two
            // connections never mix.
            Disconnect();
            // NoDelay turns off Nagle batching, so small chat packets go out at once.
            var client = new TcpClient { NoDelay = true };
            try
            {
                client.Connect(host, port);
            }
            catch (SocketException e)
            {
                Debug.LogWarning("Chat connect failed: " + e.Message);
                // After a failed connect mClient stays null, so IsConnected is false and Send and
                // Update do nothing.
                client.Close();
                return false;
            }

            mClient = client;
            return true;
        }

        public void Disconnect()
        {
            if (mClient != null)
            {
                mClient.Close();
                mClient = null;
            }

            mReceived.SetLength(0);
        }

        public void Send(Message message)
        {
            if (!IsConnected)
            {
                return;
            }

            var body = message.Serialize();
            using (var stream = new MemoryStream())
            {
                var writer = new MessageWriter(stream);
                // The +2 counts the opcode: a 10-byte body gives length 12 and a 16-byte packet in
                // all.
                writer.Write(body.Length + 2);
                writer.Write(message.OpCode);
                stream.Write(body, 0, body.Length);
                try
                {
                    mClient.Client.Send(stream.ToArray());
                }
                catch (SocketException)
                {
                    // A failed send drops the connection and the receive buffer; the message is
                    // not retried.
                    Disconnect();
                }
            }
        }

        public void Update()
        {
            if (mClient == null)
            {
                return;
            }

            var closed = false;
            try
            {
                var socket = mClient.Client;
                // Only the bytes available right now are read, so Update never blocks the frame
                // waiting for data.
                while (socket.Available > 0)
                {
                    var count = socket.Receive(mReceiveBuffer);
                    mReceived.Write(mReceiveBuffer, 0, count);
                }

                // 可读但无数据：对方已关闭
                closed = socket.Poll(0, SelectMode.SelectRead) && socket.Available == 0;
            }
            catch (SocketException)
            {
                closed = true;
            }

            Message message;
            // mClient is checked on every round, so parsing stops as soon as the connection is
            // gone, even in the middle of a batch.
            while (mClient != null && (message = nextMessage()) != null)
            {
                mMessageProcessor.Process(message);
            }

            // Disconnect comes after parsing, so messages that arrived just before the peer closed
            // are still processed.
            if (closed)
            {
                Disconnect();
            }
        }

        private Message nextMessage()
        {
            while (mReceived.Length >= HeaderSize)
            {
                // GetBuffer returns the underlying array without copying; only its first Length
                // bytes are valid.
                var buffer = mReceived.GetBuffer();
                var total = (int)mReceived.Length;
                var header = new MessageReader(new MemoryStream(buffer, 0, HeaderSize));
                var length = header.ReadInt32();
                var opCode = header.ReadUInt16();
                // With too little data, nothing is consumed and the packet waits for more: for
                // example, 30 bytes buffered with length 40 needs 44.
                if (total < 4 + length)
                {
                    return null;
                }

                var body = new byte[length - 2];
                Buffer.BlockCopy(buffer, HeaderSize, body, 0, body.Length);
                // Example: 50 bytes buffered with length 12, so the packet takes 16 and rest = 34.
                // Those 34 bytes move to the front, and the stream is cut and positioned at 34 so
                // the next Write appends after them.
                var rest = total - 4 - length;
                Buffer.BlockCopy(buffer, 4 + length, buffer, 0, rest);
                mReceived.SetLength(rest);
                mReceived.Position = rest;

                var message = mMessageFactory.Create(opCode);
                if (message == null)
                {
                    Debug.LogWarning("Unknown chat message -> " + opCode);
                    continue;
                }

                message.Deserialize(body);
                return message;
            }

            return null;
        }
    }
}

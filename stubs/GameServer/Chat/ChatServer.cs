// Stand-in for the game's chat server (T2PChat): not the real server. It speaks the client's own protocol
// (the packet framing of T2PChat.IO.PacketProcessor, the field encoding of MessageReader/MessageWriter, the
// opcodes of T2PChat.Data.Messages), accepts login and channel joins, answers heartbeats and history queries
// (the last messages of a channel the client has joined, each once: a line the connection already got, live or
// by an earlier query, is not sent again), and relays channel and whisper messages between connected clients. The
// engine's frames wait while a connection or a packet is not yet handled, so the game hears each answer in the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using T2PChat.Data;
using T2PChat.Data.Messages;
using T2PChat.IO;

namespace GameServer
{
    public class ChatServer
    {
        private const int HistorySize = 50;

        private static readonly ushort OpHeartbeat = new HeartbeatRequest().OpCode;
        private static readonly ushort OpLogin = new LoginRequest().OpCode;
        private static readonly ushort OpJoinChannel = new JoinChannelRequest().OpCode;
        private static readonly ushort OpChannelMessage = new ChannelMessageRequest().OpCode;
        private static readonly ushort OpWhisperMessage = new WhisperMessageRequest().OpCode;
        private static readonly ushort OpQueryHistory = new QueryHistoryMessageRequest().OpCode;

        private readonly TcpListener mListener;
        private readonly object mLock = new object();
        private readonly List<Session> mSessions = new List<Session>();
        private readonly Dictionary<string, List<byte[]>> mHistory = new Dictionary<string, List<byte[]>>();
        private readonly Func<bool> mBusy;
        private volatile bool mAccepting;

        private class Session
        {
            public TcpClient Client;
            public Stream Stream;
            public string UserId;
            public string Nickname;
            public readonly HashSet<string> Channels = new HashSet<string>();
            // the channel lines this connection got (the stored packets), so history sends each once
            public readonly HashSet<byte[]> Lines = new HashSet<byte[]>();
            // a packet is being read or handled
            public volatile bool Handling;
        }

        /// <summary>port 0: any free port (see Port after Start).</summary>
        public ChatServer(int port = 0)
        {
            mListener = new TcpListener(IPAddress.Loopback, port);
            mBusy = busy;
        }

        // a connection not yet taken in, or a packet not yet answered: the engine's frames wait for it, as for an HTTP answer
        private bool busy()
        {
            lock (mLock)
            {
                return mAccepting || mListener.Pending() || mSessions.Exists(s => s.Handling || s.Client.Available > 0);
            }
        }

        /// <summary>The address it listens on (loopback).</summary>
        public string Host
        {
            get { return ((IPEndPoint)mListener.LocalEndpoint).Address.ToString(); }
        }

        public int Port
        {
            get { return ((IPEndPoint)mListener.LocalEndpoint).Port; }
        }

        public void Start()
        {
            mListener.Start();
            UnityEngine.EngineHost.WaitWhile(mBusy);
            new Thread(acceptLoop) { IsBackground = true, Name = "ChatServer" }.Start();
        }

        public void Stop()
        {
            UnityEngine.EngineHost.StopWaiting(mBusy);
            mListener.Stop();
            lock (mLock)
            {
                foreach (var session in mSessions)
                {
                    session.Client.Close();
                }
            }
        }

        private void acceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    // busy from the moment a connection waits until its session is listed
                    while (!mListener.Server.Poll(100000, SelectMode.SelectRead))
                    {
                    }
                    mAccepting = true;
                    client = mListener.AcceptTcpClient();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }

                var session = new Session { Client = client, Stream = client.GetStream() };
                lock (mLock)
                {
                    mSessions.Add(session);
                    mAccepting = false;
                }

                new Thread(() => serve(session)) { IsBackground = true, Name = "ChatSession" }.Start();
            }
        }

        // 每个连接一个线程读包；处理在锁内进行，发送因此不会交错
        private void serve(Session session)
        {
            var reader = new MessageReader(session.Stream);
            try
            {
                while (true)
                {
                    // busy from the moment a packet waits until it is answered
                    while (!session.Client.Client.Poll(100000, SelectMode.SelectRead))
                    {
                    }
                    session.Handling = true;
                    var length = reader.ReadInt32();
                    var opCode = reader.ReadUInt16();
                    var body = new byte[length - 2];
                    session.Stream.ReadExactly(body, 0, body.Length);
                    lock (mLock)
                    {
                        handle(session, opCode, new MessageReader(new MemoryStream(body)));
                        session.Handling = false;
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is OverflowException || e is SocketException)
            {
            }
            finally
            {
                lock (mLock)
                {
                    mSessions.Remove(session);
                }

                session.Handling = false;
                session.Client.Close();
            }
        }

        private void handle(Session session, ushort opCode, MessageReader reader)
        {
            if (opCode == OpLogin)
            {
                reader.ReadString(); // server key
                var userId = reader.ReadString();
                var nickname = reader.ReadString();
                foreach (var other in mSessions.FindAll(s => s != session && s.UserId == userId))
                {
                    send(other, packet(new ChatErrorResponse().OpCode, w => w.Write((byte)ChatErrorCode.LoginDuplicated)));
                    other.UserId = null;
                }

                session.UserId = userId;
                session.Nickname = nickname;
                send(session, packet(new LoginResponse().OpCode, null));
                return;
            }

            if (session.UserId == null)
            {
                return;
            }

            if (opCode == OpHeartbeat)
            {
                send(session, packet(new HeartbeatResponse().OpCode, null));
            }
            else if (opCode == OpJoinChannel)
            {
                var channel = reader.ReadString();
                var joined = channel.Length > 0;
                if (joined)
                {
                    session.Channels.Add(channel);
                }

                var response = joined ? new JoinChannelSucceedResponse().OpCode : new JoinChannelFailedResponse().OpCode;
                send(session, packet(response, w => w.Write(channel)));
            }
            else if (opCode == OpQueryHistory)
            {
                // 只回答已加入的频道的历史（登录后、加入前的查询没有回答）；已收到的消息不再发（登录和加入各查一次，先后不定）
                var channel = reader.ReadString();
                List<byte[]> history;
                if (session.Channels.Contains(channel) && mHistory.TryGetValue(channel, out history))
                {
                    history.FindAll(p => session.Lines.Add(p)).ForEach(p => send(session, p));
                }
            }
            else if (opCode == OpChannelMessage)
            {
                var type = reader.ReadInt32();
                var channel = reader.ReadString();
                var content = reader.ReadString();
                var message = packet(new ChannelMessageResponse().OpCode, w =>
                {
                    w.Write(type);
                    w.Write(session.UserId);
                    w.Write(session.Nickname);
                    w.Write(channel);
                    w.Write(content);
                });

                List<byte[]> history;
                if (!mHistory.TryGetValue(channel, out history))
                {
                    mHistory[channel] = history = new List<byte[]>();
                }

                history.Add(message);
                if (history.Count > HistorySize)
                {
                    history.RemoveAt(0);
                }

                mSessions.FindAll(s => s.Channels.Contains(channel)).ForEach(s =>
                {
                    s.Lines.Add(message);
                    send(s, message);
                });
            }
            else if (opCode == OpWhisperMessage)
            {
                var type = reader.ReadInt32();
                var toUserId = reader.ReadString();
                var content = reader.ReadString();
                var target = mSessions.Find(s => s.UserId == toUserId);
                if (target == null)
                {
                    send(session, packet(new ChatErrorResponse().OpCode, w => w.Write((byte)ChatErrorCode.UserOffline)));
                    return;
                }

                // 接收者收到原文，发送者收到 "~" 开头的回送
                send(target, whisper(type, session, target, content));
                send(session, whisper(type, session, target, "~" + content));
            }
        }

        /// <summary>A notice of the game server to a logged-in user: a whisper of that type from the system (user "0").</summary>
        public void Notify(string userId, int type, string content)
        {
            var system = new Session { UserId = "0", Nickname = string.Empty };
            lock (mLock)
            {
                mSessions.FindAll(s => s.UserId == userId).ForEach(s => send(s, whisper(type, system, s, content)));
            }
        }

        /// <summary>A notice of the game server to everyone in a channel (a horn): a channel message of that type from the game server (user "php").</summary>
        public void Broadcast(string channel, int type, string content)
        {
            var message = packet(new ChannelMessageResponse().OpCode, w =>
            {
                w.Write(type);
                w.Write("php");
                w.Write(string.Empty);
                w.Write(channel);
                w.Write(content);
            });
            lock (mLock)
            {
                mSessions.FindAll(s => s.Channels.Contains(channel)).ForEach(s => send(s, message));
            }
        }

        private static byte[] whisper(int type, Session from, Session to, string content)
        {
            return packet(new WhisperMessageResponse().OpCode, w =>
            {
                w.Write(type);
                w.Write(from.UserId);
                w.Write(from.Nickname);
                w.Write(to.UserId);
                w.Write(to.Nickname);
                w.Write(content);
            });
        }

        // [Int32 长度(协议号+消息体)][UInt16 协议号][消息体]
        private static byte[] packet(ushort opCode, Action<MessageWriter> writeBody)
        {
            var body = new MemoryStream();
            if (writeBody != null)
            {
                writeBody(new MessageWriter(body));
            }

            var stream = new MemoryStream();
            var writer = new MessageWriter(stream);
            writer.Write((int)body.Length + 2);
            writer.Write(opCode);
            body.WriteTo(stream);
            return stream.ToArray();
        }

        private static void send(Session session, byte[] packet)
        {
            try
            {
                session.Stream.Write(packet, 0, packet.Length);
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                session.Client.Close();
            }
        }
    }
}

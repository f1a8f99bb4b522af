using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GameServer;
using T2PChat;
using T2PChat.Data;
using T2PChat.Data.Configs;
using T2PChat.Data.Messages;
using UnityEngine;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>The game's ChatClient against the stand-in chat server, started in-process on a free port.</summary>
    [Collection("Engine")]
    public class ChatTests : IDisposable
    {
        private readonly EngineHost mHost = new EngineHost();
        private readonly ChatServer mServer = new ChatServer();
        private readonly List<TestChatClient> mClients = new List<TestChatClient>();

        public ChatTests()
        {
            mServer.Start();
        }

        public void Dispose()
        {
            mClients.ForEach(c => c.Disconnect());
            mServer.Stop();
        }

        [Fact]
        public void ChannelMessageFromOneClientArrivesAtTheOther()
        {
            TestChatClient alice = Connect("1", "Alice");
            TestChatClient bob = Connect("2", "Bob");
            alice.Join("chat_world");
            bob.Join("chat_world");
            Assert.True(RunUntil(() => alice.Received<JoinChannelSucceedResponse>().Any() && bob.Received<JoinChannelSucceedResponse>().Any()));

            alice.Say("chat_world", "hello");

            Assert.True(RunUntil(() => bob.Received<ChannelMessageResponse>().Any()));
            ChannelMessageResponse message = bob.Received<ChannelMessageResponse>().Single();
            Assert.Equal(ChatMessageType.Channel, message.MessageType);
            Assert.Equal("1", message.FromUserId);
            Assert.Equal("Alice", message.FromUserName);
            Assert.Equal("chat_world", message.ToUserName);
            Assert.Equal("hello", message.Content);
        }

        [Fact]
        public void WhisperToUserNotConnectedComesBackAsError()
        {
            TestChatClient alice = Connect("1", "Alice");

            alice.Whisper("42", "anyone there?");

            Assert.True(RunUntil(() => alice.Received<ChatErrorResponse>().Any()));
            Assert.Equal(ChatErrorCode.UserOffline, alice.Received<ChatErrorResponse>().Single().Code);
            Assert.Empty(alice.Received<WhisperMessageResponse>());
            Assert.True(alice.IsConnected && alice.IsLogin);
        }

        private TestChatClient Connect(string userId, string nickname)
        {
            TestChatClient client = mHost.Start<TestChatClient>();
            mClients.Add(client);
            client.Initialize(new ChatConfig
            {
                HeartbeatInterval = 5,
                Host = mServer.Host,
                Nickname = nickname,
                Port = mServer.Port,
                ServerKey = "serverkey",
                UserId = userId
            });
            Assert.True(client.Connect());
            Assert.True(RunUntil(() => client.IsLogin));
            return client;
        }

        // Frames until the condition holds; the socket is real, so each frame also gives it a moment.
        private bool RunUntil(Func<bool> condition)
        {
            return mHost.RunUntil(() =>
            {
                if (condition())
                {
                    return true;
                }
                Thread.Sleep(2);
                return false;
            }, 60f);
        }

        public class TestChatClient : ChatClient
        {
            private readonly List<Message> mReceived = new List<Message>();

            public IEnumerable<T> Received<T>() where T : Message
            {
                return mReceived.OfType<T>();
            }

            public void Join(string channel)
            {
                Send(new JoinChannelRequest { ChannelName = channel });
            }

            public void Say(string channel, string content)
            {
                Send(new ChannelMessageRequest { ChannelName = channel, Content = content, MessageType = ChatMessageType.Channel });
            }

            public void Whisper(string userId, string content)
            {
                Send(new WhisperMessageRequest { ToUserId = userId, Content = content });
            }

            protected override void OnInitialize()
            {
                AddListener<JoinChannelSucceedResponse>(mReceived.Add);
                AddListener<ChannelMessageResponse>(mReceived.Add);
                AddListener<WhisperMessageResponse>(mReceived.Add);
                AddListener<ChatErrorResponse>(mReceived.Add);
            }
        }
    }
}

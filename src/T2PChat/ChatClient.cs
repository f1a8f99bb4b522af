/*
 * Keeps one chat-server connection alive across scenes, logs in on connect, and pumps network
 * traffic each frame. Initialize must run first: it checks the config, creates the message factory
 * and processor, registers the login, heartbeat and error handlers, and builds the packet
 * processor over them. Connect opens the socket and sends a login request. The login ack sets
 * IsLogin and starts heartbeats, which Update sends each interval and counts until they are acked.
 * Subclasses add handlers in OnInitialize and drop their own data in ClearCache.
 */
using T2PChat.Data;
using T2PChat.Data.Configs;
using T2PChat.Data.Messages;
using T2PChat.IO;
using System;
using UnityEngine;

namespace T2PChat
{
    public class ChatClient : MonoBehaviour
    {
        private ChatConfig mConfig;
        /// <summary>
        /// Heartbeats sent but not yet acked; Connect resets it, and each ack lowers it but never
        /// below 0.
        /// </summary>
        private int mHeartbeatRequestCounter;
        private bool mIsInitialized;
        /// <summary>
        /// Set after a successful Connect; until then Update does nothing, including pumping the
        /// packet processor.
        /// </summary>
        private bool mIsWorking;
        private float mLastHeartbeatTime;
        private MessageFactory mMessageFactory;
        private MessageProcessor mMessageProcessor;
        private PacketProcessor mPacketProcessor;

        public bool IsConnected
        {
            get { return mPacketProcessor != null && mPacketProcessor.IsConnected; }
        }

        public bool IsLogin { get; private set; }

        /// <summary>
        /// Returns true at once when already connected, without sending another login.
        /// </summary>
        public bool Connect()
        {
            if (!mIsInitialized)
            {
                throw new InvalidOperationException("Not initialized");
            }

            mHeartbeatRequestCounter = 0;
            if (mPacketProcessor.IsConnected)
            {
                return true;
            }

            var result = mPacketProcessor.Connect(mConfig.Host, mConfig.Port);
            if (result)
            {
                var request = new LoginRequest
                    {
                        Nickname = mConfig.Nickname,
                        ServerKey = mConfig.ServerKey,
                        UserId = mConfig.UserId
                    };
                Send(request);
                mIsWorking = true;
            }

            return result;
        }

        public void Disconnect()
        {
            IsLogin = false;
            ClearCache();

            if (mPacketProcessor != null && mPacketProcessor.IsConnected)
            {
                mPacketProcessor.Disconnect();
            }
           
        }

        protected virtual void ClearCache()
        {
        }

        public void Initialize(ChatConfig config)
        {
            validateConfig(config);

            mConfig = config;
            mMessageFactory = new MessageFactory();
            mMessageProcessor = new MessageProcessor();

            mMessageProcessor.AddListener<LoginResponse>(onLoginAck);
            mMessageProcessor.AddListener<HeartbeatResponse>(onHeartbeatAck);
            mMessageProcessor.AddListener<ChatErrorResponse>(onChatError);

            mPacketProcessor = new PacketProcessor(mMessageFactory, mMessageProcessor);

            // Subclass setup runs before the initialized flag is set, so calling Connect from
            // inside OnInitialize throws.
            OnInitialize();
            mIsInitialized = true;
        }

        protected void AddListener<T>(MessageHandler<T> handler) where T : Message
        {
            mMessageProcessor.AddListener(handler);
        }

        protected void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        protected void OnApplicationQuit()
        {
            if (IsConnected)
            {
                Disconnect();
            }
        }

        protected virtual void OnInitialize()
        {
        }

        protected void Send(Message message)
        {
            mPacketProcessor.Send(message);
        }

        protected void Update()
        {
            if (!mIsWorking)
            {
                return;
            }

            if (IsLogin && Time.realtimeSinceStartup - mLastHeartbeatTime > mConfig.HeartbeatInterval)
            {
                // Two unacked heartbeats force a reconnect. Example with a 5 s interval: a
                // heartbeat at 0 s with no ack makes the counter 1, the next after 5 s makes it 2,
                // and after 10 s the connection is dropped and Connect logs in again.
                if (mHeartbeatRequestCounter > 1)
                {
                    mPacketProcessor.Disconnect();
                    Connect();
                }
                else
                {
                    heartbeat();
                }
            }

            // Packets are processed every frame once working, whether or not the login has been
            // acked.
            mPacketProcessor.Update();
        }

        private void heartbeat()
        {
            mHeartbeatRequestCounter++;
            mLastHeartbeatTime = Time.realtimeSinceStartup;
            var request = new HeartbeatRequest();
            Send(request);
        }

        private void onChatError(ChatErrorResponse message)
        {
            if (message.Code == ChatErrorCode.LoginDuplicated)
            {
                Disconnect();
            }
        }

        private void onHeartbeatAck(HeartbeatResponse message)
        {
            if (mHeartbeatRequestCounter == 0)
            {
                return;
            }

            mHeartbeatRequestCounter--;
        }

        private void onLoginAck(LoginResponse message)
        {
            IsLogin = true;
            heartbeat();
        }

        /// <summary>
        /// Throws ArgumentException for an empty host or server key, a port outside 1 to 65535, or
        /// a non-positive heartbeat interval; nickname and user id are not checked.
        /// </summary>
        private static void validateConfig(ChatConfig config)
        {
            if (string.IsNullOrEmpty(config.Host))
            {
                throw new ArgumentException("Invalid host.");
            }

            if (config.Port <= 0 || config.Port > 65535)
            {
                throw new ArgumentException("Invalid port.");
            }

            if (string.IsNullOrEmpty(config.ServerKey))
            {
                throw new ArgumentException("Invalid server key.");
            }

            if (config.HeartbeatInterval <= 0f)
            {
                throw new ArgumentException("Invalid heartbeat interval.");
            }
        }
    }
}

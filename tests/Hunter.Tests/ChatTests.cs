/*
 * Drives the game's chat view and checks what other players see. Other players are TestChatClient
 * components connected to the chat server's host and port. The game's own lines are read from the
 * MsgList clones in order. Each test joins channels, sends lines with Send, and waits with
 * RunUntil, which sleeps a little each frame so the real socket can deliver. Messages from other
 * players are built with Line in the game's own JSON shape, so the view decodes them as its own
 * lines. Voice tests also post to the game server's upload over HTTP and check the samples the
 * AudioSource plays.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Galletor.Hunter.Managers;
using T2PChat;
using T2PChat.Data;
using T2PChat.Data.Configs;
using T2PChat.Data.Messages;
using UnityEngine;
using Xunit;

namespace Hunter.Tests
{
    /// <summary>Chat and voice (job 11): the chat view from the main screen; another player is a ChatClient on the stand-in server.</summary>
    [Collection("Engine")]
    public class ChatTests
    {
        private const string View = "SceneLayer/MainInterFaceView/";
        private const string Confirm = "DialogLayer/ConfirmDialog/txt_content";

        [Fact]
        public void ChatViewSendsToTheWorldAndShowsAnotherPlayersMessage()
        {
            using (var game = OpenChat())
            {
                // Bob has user id 2. The hero's lines later show up in Bob's received list.
                TestChatClient bob = Connect(game, "2", "Bob");
                bob.Join("chat_world");
                // Waiting for the join to succeed means Bob is already in chat_world when the
                // hero's line goes out.
                Assert.True(RunUntil(game, () => bob.Received<JoinChannelSucceedResponse>().Any()));

                Send(game, "hello all");

                Assert.True(RunUntil(game, () => bob.Received<ChannelMessageResponse>().Any()));
                // The content arrives as the game's JSON line, so only its Content field is
                // matched.
                Assert.Contains("\"Content\":\"hello all\"", bob.Received<ChannelMessageResponse>().Single().Content);

                bob.Say("chat_world", Line("2", "Bob", "hi Hero"));

                // The hero's line is clone @0 and Bob's reply is @1.
                Assert.True(RunUntil(game, () => game.Shows(View + "MsgList/ChatMsgItem(Clone)@1")));
                Assert.Equal("Hero", game.Text(View + "MsgList/ChatMsgItem(Clone)@0/Txt_Name"));
                Assert.Equal("hello all", game.Text(View + "MsgList/ChatMsgItem(Clone)@0/Txt_Content"));
                Assert.Equal("Bob", game.Text(View + "MsgList/ChatMsgItem(Clone)@1/Txt_Name"));
                Assert.Equal("hi Hero", game.Text(View + "MsgList/ChatMsgItem(Clone)@1/Txt_Content"));
            }
        }

        [Fact]
        public void VoiceMessageIsRecordedUploadedSentAndPlayedBack()
        {
            using (var game = OpenChat())
            {
                // hold the microphone button for 2.5 s: 3 s of sound (the second begun counts), LZMA-packed and uploaded
                game.Host.Hold(View + "_microPhone", 2.5f);
                // Settle lets the release and the upload finish before the requests are checked.
                game.Settle();

                Assert.Contains("User.upload", game.Servers.Game.Received);
                Assert.False(game.Shows(View + "_microPhone/ShowInfo"));
                Assert.True(RunUntil(game, () => game.Shows(View + "MsgList/ChatMsgItem(Clone)/Btn_Voice")));
                // The voice button shows the length in whole seconds, here 3.
                Assert.Equal("3\"", game.Text(View + "MsgList/ChatMsgItem(Clone)/Btn_Voice/Text"));

                game.Click(View + "MsgList/ChatMsgItem(Clone)/Btn_Voice");

                AudioSource audio = game.Host.Find(View + "_microPhone/AudioS").GetComponent<AudioSource>();
                Assert.True(audio.isPlaying);
                Assert.Equal("VoiceTemp", audio.clip.name);
                // At 5512 samples per second, 3 seconds make 16536 samples.
                Assert.Equal(3 * 5512, audio.clip.samples);
            }
        }

        [Fact]
        public void AnotherPlayersVoiceMessageIsDownloadedUnpackedAndPlayed()
        {
            using (var game = OpenChat())
            {
                TestChatClient bob = Connect(game, "2", "Bob");
                // Bob's client records 2 s (a 44-byte wav header, then 16-bit samples), LZMA-packs it and uploads it
                string wav = Path.GetTempFileName();
                // Each sample is i % 100 × 100, which cycles 0, 100, … 9900. Sample 5 is 500.
                short[] samples = Enumerable.Range(0, 2 * 5512).Select(i => (short)(i % 100 * 100)).ToArray();
                // 44 zero bytes stand for the header, followed by each short's bytes in
                // BitConverter's byte order.
                File.WriteAllBytes(wav, new byte[44].Concat(samples.SelectMany(BitConverter.GetBytes)).ToArray());
                ComPressFile.CompressFileLZMA(wav, wav + ".zip");
                var form = new MultipartFormDataContent();
                form.Add(new StringContent("2"), "puid");
                // The form mirrors the game's own upload: the sender's puid and the packed file
                // under the VoiceTemp field.
                form.Add(new ByteArrayContent(File.ReadAllBytes(wav + ".zip")), "VoiceTemp", "VoiceTemp.dat");
                // The .Result calls block until the upload answers, because the test needs its URL
                // before Bob can send.
                string answer = new HttpClient().PostAsync(game.Servers.Game.Url + "?act=User.upload", form).Result.Content.ReadAsStringAsync().Result;
                File.Delete(wav);
                File.Delete(wav + ".zip");
                string url = LitJson.JsonParse.decode(answer)["data"]["httpUrl"].ToString();
                // The quotes are pre-escaped because Line inserts text into its Content string
                // unescaped. Type 2 with Address, FileName and Length makes the game treat the
                // line as a 2-second voice clip.
                bob.Say("chat_world", Line("2", "Bob", "{\\\"Address\\\":\\\"" + url + "\\\",\\\"FileName\\\":\\\"bob1\\\",\\\"Length\\\":\\\"2\\\"}", 2));

                Assert.True(RunUntil(game, () => game.Shows(View + "MsgList/ChatMsgItem(Clone)/Btn_Voice")));
                Assert.Equal("2\"", game.Text(View + "MsgList/ChatMsgItem(Clone)/Btn_Voice/Text"));
                game.Click(View + "MsgList/ChatMsgItem(Clone)/Btn_Voice");

                AudioSource audio = game.Host.Find(View + "_microPhone/AudioS").GetComponent<AudioSource>();
                // Playback waits for the download and unpacking, so the test polls until the
                // source starts playing.
                Assert.True(RunUntil(game, () => audio.isPlaying));
                Assert.Equal(2 * 5512, audio.clip.samples);
                float[] played = new float[2 * 5512];
                audio.clip.GetData(played, 0);
                // Sample 5 was written as 500. Its played value is expected to be 500 / 32767
                // times 2.
                Assert.Equal(500 / 32767f * 2, played[5]);
            }
        }

        [Fact]
        public void HornIsSpentAndScrollsOnTheNoticeOfEveryClient()
        {
            // OpenChat is not used here, because the horn has to be bought in the shop before the
            // chat opens.
            using (var game = new GameSession())
            {
                game.LogIn("hero", "secret", 1);
                Assert.True(game.WaitForMainScreen());
                // a Big Horn from the shop (the second goods)
                game.Click("HUDLayer/HUDLayer/BuyGoldBtn");
                game.Click("SceneLayer/ShopView/ShopIconBtn");
                game.Click("SceneLayer/ShopView/ButtonPanel/ShopPanel(Clone)/SpecialItemMask/Rect/Grid/SpecialItem(Clone)@1");
                game.Click("DialogLayer/ShopBuyItemView/BuyBtn");
                // The purchase leaves the hero exactly one horn.
                game.Click("DialogLayer/GetItemDialog/OKBtn");
                game.Click("HUDLayer/HUDLayer/Btn_Combat");
                game.Click("SceneLayer/CombatUIView/ChatBtn");
                game.Click(View + "Toggle_Horn");
                // a word of the sensitive list goes out as a star, as on the other channels
                Send(game, "hear me, admin");

                // The notice shows name:text with the filtered word. The chat list shows the same
                // filtered text.
                Assert.True(RunUntil(game, () => game.Text("HUDLayer/HUDLayer/NoticeText") == "Hero:hear me, *"));
                Assert.Equal("hear me, *", game.Text(View + "MsgList/ChatMsgItem(Clone)/Txt_Content"));
                Send(game, "again");
                // The one horn was used by the first line, so the second is refused.
                Assert.Equal("Not enough horns.", game.Text(Confirm));

                // Scout, on another client, logs in and blows the horn from his login gift: it scrolls on the hero's notice next
                var client = new HttpClient();
                // Index.main for puid 50005 logs Scout in before he blows the horn. Both posts are
                // awaited so they reach the server in order.
                client.PostAsync(game.Servers.Game.Url + "?act=Index.main", new FormUrlEncodedContent(new Dictionary<string, string> { { "puid", "50005" } })).Wait();
                var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "puid", "50005" }, { "message", "follow me" } });
                client.PostAsync(game.Servers.Game.Url + "?act=User.horn", form).Wait();
                Assert.True(RunUntil(game, () => game.Text("HUDLayer/HUDLayer/NoticeText") == "Scout:follow me"));
                // Scout's line is the second clone, after the hero's horn line.
                Assert.Equal("follow me", game.Text(View + "MsgList/ChatMsgItem(Clone)@1/Txt_Content"));
            }
        }

        [Fact]
        public void HistoryShowsALineOnceAndTheChatStaysClosedAfterLeaving()
        {
            using (var game = new GameSession())
            {
                // Bob connects, joins and speaks before the hero logs in, so his line exists only
                // as channel history.
                TestChatClient bob = Connect(game, "2", "Bob");
                bob.Join("chat_world");
                bob.Say("chat_world", Line("2", "Bob", "early bird"));
                Assert.True(RunUntil(game, () => bob.Received<ChannelMessageResponse>().Any()));
                game.LogIn("hero", "secret", 1);
                Assert.True(game.WaitForMainScreen());
                game.Click("SceneLayer/CombatUIView/ChatBtn");
                // the hero's own line comes back after the history that the client asked for before it
                Send(game, "me too");

                Assert.True(RunUntil(game, () => game.Shows(View + "MsgList/ChatMsgItem(Clone)@1")));
                Assert.Equal("early bird", game.Text(View + "MsgList/ChatMsgItem(Clone)@0/Txt_Content"));
                Assert.Equal("me too", game.Text(View + "MsgList/ChatMsgItem(Clone)@1/Txt_Content"));
                // No third clone means "early bird" was not shown twice: once from history and
                // again as a live line.
                Assert.False(game.Shows(View + "MsgList/ChatMsgItem(Clone)@2"));

                game.Click("HUDLayer/HUDLayer/Bottom/IndexBtn");
                bob.Say("chat_world", Line("2", "Bob", "anyone?"));
                // After leaving the chat, the world cache still grows to 3 lines (early bird, me
                // too, anyone?). The chat view stays hidden.
                Assert.True(RunUntil(game, () => ChatManager.Instance.WorldChatCache.Messages.Count == 3));
                Assert.True(game.Shows("SceneLayer/IndexView"));
                Assert.False(game.Shows(View + "MsgList"));
            }
        }

        [Fact]
        public void ChatHoldsBackMessagesThePlayerMayNotSendYet()
        {
            using (var game = OpenChat())
            {
                Send(game, "one");
                Send(game, "two");
                // "two" comes within 5 seconds of "one" and is refused. After RunSeconds(5),
                // "three" is accepted.
                Assert.Equal("Please wait 5 seconds before sending again.", game.Text(Confirm));
                game.Host.RunSeconds(5f);
                Send(game, "three");

                // Only "one" and "three" reach the list.
                Assert.True(RunUntil(game, () => game.Shows(View + "MsgList/ChatMsgItem(Clone)@1")));
                Assert.Equal("one", game.Text(View + "MsgList/ChatMsgItem(Clone)@0/Txt_Content"));
                Assert.Equal("three", game.Text(View + "MsgList/ChatMsgItem(Clone)@1/Txt_Content"));

                // the guild channel without a guild; the horn (whole server) without a horn in the bag
                game.Click(View + "Btn_League");
                Send(game, "guild?");
                Assert.Equal("You have not joined a guild.", game.Text(Confirm));
                game.Click(View + "Btn_World");
                game.Click(View + "Toggle_Horn");
                Send(game, "hear me");
                Assert.Equal("Not enough horns.", game.Text(Confirm));
                // With no horn in the bag, the game never sends User.horn. No third line appears.
                Assert.DoesNotContain("User.horn", game.Servers.Game.Received);
                Assert.False(game.Shows(View + "MsgList/ChatMsgItem(Clone)@2"));
            }
        }

        [Fact]
        public void WhisperToAFriendAndTheAnswer()
        {
            using (var game = new GameSession())
            {
                game.LogIn("hero", "secret", 1);
                Assert.True(game.WaitForMainScreen());
                // Tamsin, uid 91014, is the hero's first friend.
                TestChatClient tamsin = Connect(game, "91014", "Tamsin");
                game.Click("HUDLayer/HUDLayer/Btn_Friends");
                game.Click("SceneLayer/SocialView/BottomGO/FriendsView(Clone)/FriendGrid/FriendDetail(Clone)@0/Btn_Chat");
                Send(game, "psst");

                Assert.True(RunUntil(game, () => tamsin.Received<WhisperMessageResponse>().Any()));
                // 10001 is the hero's user id, the same id Tamsin's reply is addressed to.
                Assert.Equal("10001", tamsin.Received<WhisperMessageResponse>().Single().FromUserId);
                tamsin.Whisper("10001", Line("91014", "Tamsin", "yes?"));

                Assert.True(RunUntil(game, () => game.Shows(View + "MsgList/ChatMsgItem(Clone)@1")));
                Assert.Equal("psst", game.Text(View + "MsgList/ChatMsgItem(Clone)@0/Txt_Content"));
                Assert.Equal("Tamsin", game.Text(View + "MsgList/ChatMsgItem(Clone)@1/Txt_Name"));
                Assert.Equal("yes?", game.Text(View + "MsgList/ChatMsgItem(Clone)@1/Txt_Content"));
            }
        }

        [Fact]
        public void GuildChannelShowsTheMembersLinesWithTheGuildsName()
        {
            using (var game = new GameSession())
            {
                // The warden account belongs to guild 7, whose chat channel is Legion_7.
                game.LogIn("warden", "guild", 1);
                Assert.True(game.WaitForMainScreen());
                TestChatClient mira = Connect(game, "91011", "Mira");
                mira.Join("Legion_7");
                Assert.True(RunUntil(game, () => mira.Received<JoinChannelSucceedResponse>().Any()));
                game.Click("SceneLayer/CombatUIView/ChatBtn");
                game.Click(View + "Btn_League");
                Send(game, "to arms");

                Assert.True(RunUntil(game, () => mira.Received<ChannelMessageResponse>().Any()));
                // Line always writes society 0 with an empty name. Replace swaps in 7 and Iron
                // Wolves, and it only takes effect while its search text matches Line's output
                // exactly.
                mira.Say("Legion_7", Line("91011", "Mira", "on my way").Replace("\"SocietyID\":0,\"SocietyName\":\"\"", "\"SocietyID\":7,\"SocietyName\":\"Iron Wolves\""));
                Assert.True(RunUntil(game, () => game.Shows(View + "MsgList/ChatMsgItem(Clone)@1")));
                // In the guild channel each name carries the guild's tag after it.
                Assert.Equal("Warden<color=fuchsia>[Iron Wolves]</color>", game.Text(View + "MsgList/ChatMsgItem(Clone)@0/Txt_Name"));
                Assert.Equal("to arms", game.Text(View + "MsgList/ChatMsgItem(Clone)@0/Txt_Content"));
                Assert.Equal("Mira<color=fuchsia>[Iron Wolves]</color>", game.Text(View + "MsgList/ChatMsgItem(Clone)@1/Txt_Name"));
                Assert.Equal("on my way", game.Text(View + "MsgList/ChatMsgItem(Clone)@1/Txt_Content"));

                // the world channel holds none of them
                game.Click(View + "Btn_World");
                // Switching to the world channel shows no clone, so guild lines are kept apart
                // from world lines.
                Assert.False(game.Shows(View + "MsgList/ChatMsgItem(Clone)"));
            }
        }

        // A chat line as the game writes it (NormalChatData): who says it, then what.
        private static string Line(string uid, string name, string text, int type = 1)
        {
            // Name and text are inserted without escaping, so any quotes inside them must arrive
            // already escaped. Sex and VipLv are fixed at 1 and 0.
            return "{\"UID\":\"" + uid + "\",\"UName\":\"" + name + "\",\"Sex\":1,\"VipLv\":0,\"SocietyID\":0,\"SocietyName\":\"\",\"Type\":" + type + ",\"Content\":\"" + text + "\"}";
        }

        private static void Send(GameSession game, string text)
        {
            // The text is typed into the input before Send is clicked, as a player would.
            game.Type(View + "Input_Chat", text);
            game.Click(View + "Btn_Send");
        }

        private static GameSession OpenChat()
        {
            var game = new GameSession();
            game.LogIn("hero", "secret", 1);
            Assert.True(game.WaitForMainScreen());
            game.Click("SceneLayer/CombatUIView/ChatBtn");
            return game;
        }

        // Another player's client on the game's chat server.
        private static TestChatClient Connect(GameSession game, string userId, string nickname)
        {
            TestChatClient client = game.Host.Start<TestChatClient>();
            // Initialize must run before Connect. The config points the client at the same chat
            // host and port the game uses.
            client.Initialize(new ChatConfig
            {
                HeartbeatInterval = 5,
                Host = game.Servers.Chat.Host,
                Nickname = nickname,
                Port = game.Servers.Chat.Port,
                ServerKey = "serverkey",
                UserId = userId
            });
            Assert.True(client.Connect());
            // Connect only opens the socket. The client is usable once IsLogin turns true.
            Assert.True(RunUntil(game, () => client.IsLogin));
            return client;
        }

        // Frames until the condition holds; the socket is real, so each frame gives it a moment.
        private static bool RunUntil(GameSession game, Func<bool> condition)
        {
            // Returns Host.RunUntil's result with a limit of 120, which callers assert is true.
            return game.Host.RunUntil(() =>
            {
                if (condition())
                {
                    return true;
                }
                Thread.Sleep(5);
                return false;
            }, 120f);
        }

        public class TestChatClient : ChatClient
        {
            /// <summary>
            /// Holds the three response types the listeners add, in arrival order. Other message
            /// types are never recorded.
            /// </summary>
            private readonly List<Message> mReceived = new List<Message>();

            public IEnumerable<T> Received<T>() where T : Message
            {
                // Filters the record by type, so a test can count or take the single message of
                // one kind.
                return mReceived.OfType<T>();
            }

            public void Join(string channel)
            {
                Send(new JoinChannelRequest { ChannelName = channel });
            }

            public void Say(string channel, string content)
            {
                // Sent as a channel message. The content should be a line built by Line so the
                // game can decode it.
                Send(new ChannelMessageRequest { ChannelName = channel, Content = content, MessageType = ChatMessageType.Channel });
            }

            public void Whisper(string userId, string content)
            {
                Send(new WhisperMessageRequest { ToUserId = userId, Content = content });
            }

            protected override void OnInitialize()
            {
                // These listeners are registered during initialization, before Connect, so no
                // response is missed once the client is connected.
                AddListener<JoinChannelSucceedResponse>(mReceived.Add);
                AddListener<ChannelMessageResponse>(mReceived.Add);
                AddListener<WhisperMessageResponse>(mReceived.Add);
            }
        }
    }
}

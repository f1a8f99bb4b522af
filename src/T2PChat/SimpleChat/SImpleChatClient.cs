/*
 * Game chat client built on ChatClient: public methods build request objects and hand them to
 * Send, and OnInitialize registers one handler per server response type. A successful login
 * queries world-channel history, and each successful channel join queries that channel's history.
 * Incoming channel and whisper messages are sorted by MessageType. Some become ChatMessage
 * entries, which are stored in MessageCache and then raised through NewMessageReceived. Others go
 * straight to the HUD, to dialogs or to game models, and never reach the cache. A leading "~" in
 * whisper content marks a message that most game-event cases skip.
 */
using System;
using Connector;
using LitJson;
using T2PChat.Data;
using T2PChat.Data.Messages;
using UnityEngine;
using Galletor.Framework.Log;
using Galletor.Hunter.Controller.CombatUI;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Mail;
using Galletor.Hunter.Controller.Society;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Adventure;
using Galletor.Hunter.Model.Adventure.SenceCopy;
using Galletor.Hunter.Model.Friends;
using Galletor.Hunter.Model.Society;
using Galletor.Hunter.Model.User;

namespace T2PChat.SimpleChat
{
    /// <summary>
    /// 简易聊天
    /// </summary>
    public class SimpleChatClient : ChatClient
    {
        /// <summary>
        /// Raised by OnNewChatMessage only after the message has been added to MessageCache, so
        /// handlers can already find it in the cache.
        /// </summary>
        public event Action<ChatMessage> NewMessageReceived;
        /// <summary>
        /// Raised only through OnWeekUpdate, for UpdataWeekGift messages that arrive by channel or
        /// by whisper and whose content does not start with "~"; these messages are never cached.
        /// </summary>
        public event Action<ChatMessage> UpdateWeekGifts;

        /// <summary>
        /// Receives every ChatMessage that passes through OnNewChatMessage, from both the channel
        /// path and the whisper path.
        /// </summary>
        private readonly MessageCache mMessageCache = new MessageCache();
        /// <summary>
        /// Filled from every channel message before it is sorted, so senders of types that produce
        /// no chat entry are recorded too; whisper messages do not add to it.
        /// </summary>
        private readonly UserNameCache mUserNameCache = new UserNameCache();

        public MessageCache MessageCache { get { return mMessageCache; } }
        public UserNameCache UserNameCache { get { return mUserNameCache; } }


        /// <summary>
        /// Builds a league channel name by prefix, for example leagueId "42" gives "Legion_42".
        /// OnChannelMessage looks for the literal "Legion_" prefix in ToUserName to tell league
        /// messages from world ones, so an override with another prefix would make league messages
        /// be sorted as world.
        /// </summary>
        public virtual string GetLeagueChannelName(string leagueId)
        {
            return "Legion_" + leagueId;
        }

        /// <summary>
        /// Used for joining, sending text and voice, and the history query made after login.
        /// </summary>
        public virtual string GetWorldChannelName()
        {
            return "chat_world";
        }

        /// <summary>
        /// The server answers with JoinChannelSucceedResponse or JoinChannelFailedResponse; only
        /// success leads to a history query.
        /// </summary>
        public void JoinWorldChannel()
        {
            var request = new JoinChannelRequest { ChannelName = GetWorldChannelName() };
            Send(request);
        }

        public void JoinLeagueChannel(string leagueId)
        {
            var request = new JoinChannelRequest { ChannelName = GetLeagueChannelName(leagueId) };
            Send(request);
        }

        /// <summary>
        /// Besides explicit calls, this runs automatically for the world channel after login and
        /// for any channel after a successful join.
        /// </summary>
        public void QueryHistoryMessages(string channelName)
        {
            var request = new QueryHistoryMessageRequest { ChannelName = channelName };
            Send(request);
        }

        /// <summary>
        /// The text is wrapped by MsgJsonData.GetJsonString before sending, and the MessageType is
        /// set to Channel.
        /// </summary>
        public void SendToLeague(string leagueId, string content)
        {
            var request = new ChannelMessageRequest
            {
                ChannelName = GetLeagueChannelName(leagueId),
                Content = Galletor.Hunter.View.Attribute.MsgJsonData.GetJsonString(content),
                MessageType = ChatMessageType.Channel
            };

            Send(request);
        }

        /// <summary>
        /// Whispers are addressed by user id rather than by channel, and no MessageType is set on
        /// the request.
        /// </summary>
        public void SendToUser(string userId, string content)
        {
            var request = new WhisperMessageRequest
            {
                ToUserId = userId,
                Content = Galletor.Hunter.View.Attribute.MsgJsonData.GetJsonString(content)
            };

            Send(request);
        }

        public void SendToWorld(string content)
        {
            var request = new ChannelMessageRequest
            {
                ChannelName = GetWorldChannelName(),
                Content = Galletor.Hunter.View.Attribute.MsgJsonData.GetJsonString(content),
                MessageType = ChatMessageType.Channel
            };

            Send(request);
        }

        /// <summary>
        /// Any ChatChannel other than League, such as Whisper or System, falls back to the world
        /// channel. With the default leagueId of "", a League send goes to the channel named
        /// "Legion_".
        /// </summary>
        public void SendVoiceMsg(ChatChannel current, string url, string fileName, int len, string leagueId = "")
        {
            string channelName = GetWorldChannelName();
            switch (current)
            {
                case ChatChannel.World:
                    channelName = GetWorldChannelName();
                    break;
                case ChatChannel.League:
                    channelName = GetLeagueChannelName(leagueId);
                    break;
            }

            var request = new ChannelMessageRequest
            {
                ChannelName = channelName,
                Content = Galletor.Hunter.View.Attribute.MsgJsonData.GetVoiceJson(url, fileName, len),
                MessageType = ChatMessageType.UserVoice
            };

            Send(request);
        }

        /// <summary>
        /// Sends voice content by whisper, like SendToUser, with no MessageType on the request.
        /// </summary>
        public void SendPrivateVoiceMsg(string userId, string url, string fileName, int len)
        {
            var request = new WhisperMessageRequest
            {
                ToUserId = userId,
                Content = Galletor.Hunter.View.Attribute.MsgJsonData.GetVoiceJson(url, fileName, len)
            };

            Send(request);
        }

        /// <summary>
        /// Each response type maps to one virtual handler, so subclasses change behaviour by
        /// overriding the handler and do not register again.
        /// </summary>
        protected override void OnInitialize()
        {
            AddListener<LoginResponse>(OnLoginSuccess);
            AddListener<ChatErrorResponse>(OnChatError);
            AddListener<ChannelMessageResponse>(OnChannelMessage);
            AddListener<WhisperMessageResponse>(OnWhisperMessage);
            AddListener<BanResponse>(OnBan);

            AddListener<JoinChannelSucceedResponse>(OnJoinChannelSucceed);
            AddListener<JoinChannelFailedResponse>(OnJoinChannelFailed);
        }

        /// <summary>
        /// The cache is updated before the event fires, so a subscriber that reads MessageCache
        /// sees the new entry.
        /// </summary>
        protected virtual void OnNewChatMessage(ChatMessage message)
        {
            mMessageCache.Add(message);

            if (NewMessageReceived != null)
                NewMessageReceived(message);
        }

        /// <summary>
        /// Only raises the event and does not cache, unlike OnNewChatMessage.
        /// </summary>
        protected void OnWeekUpdate(ChatMessage message)
        {
            if (UpdateWeekGifts != null)
                UpdateWeekGifts(message);
        }

        #region Top Level message

        /// <summary>
        /// Empty hook for subclasses; a ban has no effect here.
        /// </summary>
        protected virtual void OnBan(BanResponse message)
        {
        }

        /// <summary>
        /// Only world history is requested at login; league history waits for OnJoinChannelSucceed
        /// after JoinLeagueChannel.
        /// </summary>
        protected virtual void OnLoginSuccess(LoginResponse message)
        {
            QueryHistoryMessages(GetWorldChannelName());
        }

        #endregion

        #region Channel

        /// <summary>
        /// Sorts one channel broadcast by MessageType. Cases that only cause side effects, such as
        /// HUD notices, red-bag state, week gifts and the mail icon, leave chatMsg null and return
        /// early. The cases that create chatMsg only choose its Channel, and the shared fields are
        /// filled in after the switch.
        /// </summary>
        protected virtual void OnChannelMessage(ChannelMessageResponse message)
        {
            mUserNameCache.Add(message.FromUserId, message.FromUserName);

            ChatMessage chatMsg = null;

            switch (message.MessageType)
            {
                case ChatMessageType.System:

                    HUDController.Instance.AddNotice(message.Content);
                    break;

                case ChatMessageType.Channel:
                    chatMsg = new ChatMessage();
                    // ToUserName carries the target channel name here: "Legion_42" gives League
                    // and "chat_world" gives World. The same test is used for UserVoice below.
                    if (message.ToUserName.StartsWith("Legion_"))
                    {
                        chatMsg.Channel = ChatChannel.League;
                    }
                    else
                    {
                        chatMsg.Channel = ChatChannel.World;
                    }
                    break;

                case ChatMessageType.BossStartNotice:

                    break;

                case ChatMessageType.BossComingNotice:

                    break;

                case ChatMessageType.BossHpNotice:

                    break;

                case ChatMessageType.BossAwardNotice:

                    break;

                case ChatMessageType.Recruit:
                    chatMsg = new ChatMessage { Channel = ChatChannel.World };
                    break;
                case ChatMessageType.FormTeam:
                case ChatMessageType.SenceCopyInvite:
                    chatMsg = new ChatMessage { Channel = ChatChannel.World };
                    break;
                case ChatMessageType.LeagueChannelMessage:
                    chatMsg = new ChatMessage { Channel = ChatChannel.League };
                    break;

                case ChatMessageType.LeagueBattleEnd:
                    break;

                case ChatMessageType.CheckInLeagueBattleEnding:
                    break;

                // A big-horn message both shows up in world chat and replaces the HUD notice.
                case ChatMessageType.BigHorn://大喇叭

                    chatMsg = new ChatMessage { Channel = ChatChannel.World };

                    HUDController.Instance.SetNotice(message.Content);

                    break;
                case ChatMessageType.UserVoice:
                    chatMsg = new ChatMessage();
                    if (message.ToUserName.StartsWith("Legion_"))
                    {
                        chatMsg.Channel = ChatChannel.League;
                    }
                    else
                    {
                        chatMsg.Channel = ChatChannel.World;
                    }
                    break;
                case ChatMessageType.RedBagStart:
                    // The dialog opens only when red-bag time switches from off to on, so a
                    // repeated RedBagStart while it is already on only keeps the flag and the icon
                    // set.
                    if (!HUDController.Instance.isRedBagTime)
                    {
                        DialogSystem.Instance.ShowRedBagDialog();
                    }
                    HUDController.Instance.isRedBagTime = true;
                    HUDController.Instance.ShowRedBagIcon(true);
                    break;
                case ChatMessageType.RedBagEnd:
                    HUDController.Instance.isRedBagTime = false;
                    HUDController.Instance.ShowRedBagIcon(false);
                    break;

                case ChatMessageType.UpdataWeekGift:
                    Debug.Log("发送了吗");
                    // "~"-prefixed content is skipped here; otherwise the raw content is passed
                    // on, since the channel path strips nothing.
                    if (message.Content.StartsWith("~")) 
                        break;
                    OnWeekUpdate(new ChatMessage
                    {
                        Type = message.MessageType,
                        SenderId = message.FromUserId,
                        SenderName = message.FromUserName,
                        ReceiverName = message.ToUserName,
                        Content = message.Content,
                        Time = DateTime.Now
                    });
                    break;

                // default sits before UpdateMailIcon, but C# matches case labels by value, so
                // their order does not change which branch runs.
                default:
                    Debug.LogWarning("Unresolved message type -> " + message.MessageType);
                    break;

                case ChatMessageType.UpdateMailIcon:
                    Debug.Log(message.Content+"@@@@@@@@@@@@@@@@@");
                    // The content must be JSON with a numeric "uid". Only when it equals the local
                    // user's Uid, parsed as int, are the mail and combat icons refreshed;
                    // int.Parse throws if Uid is not numeric.
                    JsonData data = JsonParse.decode(message.Content);
                    int uid = (int)data["uid"];
                    if (int.Parse(Singleton<UserModel>.Instance.Uid) == uid)
                    {
                        MailController.Instance.UpdateMailIcon();
                        CombatUIController.Instance.View.ShowNewNIcon();
                    }
                    break;
            }

            // Types handled only through side effects end here, without caching or an event.
            if (chatMsg == null)
                return;

            // These fields are copied after the switch so every case that made a chatMsg gets the
            // same metadata. Time is the local receive time.
            chatMsg.Type = message.MessageType;
            chatMsg.SenderId = message.FromUserId;
            chatMsg.SenderName = message.FromUserName;
            chatMsg.ReceiverName = message.ToUserName;
            chatMsg.Content = message.Content;
            chatMsg.Time = DateTime.Now;

            OnNewChatMessage(chatMsg);
        }

        protected virtual void OnChatError(ChatErrorResponse message)
        {

        }

        protected virtual void OnJoinChannelFailed(JoinChannelFailedResponse message)
        {

        }

        protected virtual void OnJoinChannelSucceed(JoinChannelSucceedResponse message)
        {
            // History is queried for every channel joined successfully, world or league alike.
            QueryHistoryMessages(message.ChannelName);
        }

        #endregion

        #region Whisper

        /// <summary>
        /// Sorts one whisper. content is a copy with a single leading "~" removed, but most
        /// game-event cases test the original message.Content and skip "~" messages. So the
        /// stripped text is shown only by cases without that test: Channel, the two system-message
        /// types and AddFriendSuccess. For example, "~hello" as a Channel whisper appears as
        /// "hello".
        /// </summary>
        protected virtual void OnWhisperMessage(WhisperMessageResponse message)
        {
            ChatMessage chatMsg = null;
            string content = message.Content;
            if (message.Content.StartsWith("~"))
            {
                content = content.Substring(1);
            }
            switch (message.MessageType)
            {
                case ChatMessageType.System:

                    OnSystemNotification(message);
                    break;

                case ChatMessageType.Channel:
                    chatMsg = new ChatMessage { Channel = ChatChannel.Whisper };
                    break;

                case ChatMessageType.LeagueChannelSystemMessage:
                    chatMsg = new ChatMessage { Channel = ChatChannel.League, IsSystem = true };
                    break;

                case ChatMessageType.AllChannelSystemMessage:
                    chatMsg = new ChatMessage { Channel = ChatChannel.System, IsSystem = true };
                    break;

                case ChatMessageType.LeagueBattleMessage:

                    break;

                case ChatMessageType.TeamChange:
                    if (message.Content.StartsWith("~"))
                    {
                        break;
                    }
                    string str;
                    // Content is parsed as JSON only when wrapped in braces. For example,
                    // {"isKick":true,"Content":"x"} clears dialogs, refreshes user info and shows
                    // "x", while plain text is shown as it is.
                    if (content.StartsWith("{") && content.EndsWith("}"))
                    {
                        var json = JsonParse.decode(content);
                        bool isKick = (bool)json["isKick"];
                        if (isKick)
                        {
                            DialogSystem.Instance.Clear();
                            Singleton<UserModel>.Instance.RequestUserInfo();
                        }
                        str = json["Content"].GetType<string>();
                    }
                    else
                    {
                        str = content;
                    }
                    DialogSystem.Instance.ShowConfirmDialog(str);

                    break;

                case ChatMessageType.SenceCopyJoin:
                    if (message.Content.StartsWith("~"))
                    {
                        break;
                    }
                    var jsonJoin = JsonParse.decode(content);
                    // The JSON must hold an integer "Content" together with the booleans "isFull"
                    // and "isLeader"; a missing key or a wrong type makes the cast fail.
                    Singleton<SenceCopyModel>.Instance.NewJoin((int)jsonJoin["Content"], (bool)jsonJoin["isFull"],
                        (bool)jsonJoin["isLeader"]);
                    break;
                case ChatMessageType.SenceCopyFight:
                    if (message.Content.StartsWith("~"))
                    {
                        break;
                    }
                    MLogger.Log(content);
                    var jsonFight = JsonParse.decode(content);
                    // FightId is read through ToString so either a number or a string works, while
                    // isContinue must be a JSON boolean.
                    string fightId = jsonFight["FightId"].ToString();
                    bool isSenceContinue = (bool)jsonFight["isContinue"];
                    Singleton<SenceCopyModel>.Instance.NewFight(fightId, isSenceContinue);

                    break;
                case ChatMessageType.AbattoirInvite:
                    if (message.Content.StartsWith("~"))
                    {
                        break;
                    }

                    var jsonInvite = JsonParse.decode(content);
                    // TeamId must be an integer and Content must be a string; both go to the
                    // invite dialog.
                    int teamId = (int)jsonInvite["TeamId"];
                    string dialogContent = jsonInvite["Content"].GetType<string>();
                    DialogSystem.Instance.ShowAbattoirInviteDlg(teamId, dialogContent);
                    break;
                case ChatMessageType.AbattoirExit:
                    if (message.Content.StartsWith("~"))
                    {
                        break;
                    }
                    DialogSystem.Instance.ShowConfirmDialog(content);
                    Singleton<AbattoirModel>.Instance.RequestMain();
                    break;
                case ChatMessageType.AbattoirJoin:
                    if (message.Content.StartsWith("~"))
                    {
                        break;
                    }
                    DialogSystem.Instance.ShowConfirmDialog(content);
                    Singleton<AbattoirModel>.Instance.RequestMain();
                    break;
                case ChatMessageType.AbattoirStartFind:
                    if (message.Content.StartsWith("~"))
                    {
                        break;
                    }
                    DialogSystem.Instance.ShowAbattoirMatchDlg();
                    break;
                case ChatMessageType.AbattoirEndFind:
                    if (message.Content.StartsWith("~"))
                    {
                        break;
                    }
                    DialogSystem.Instance.Clear();
                    break;
                case ChatMessageType.AbattoirFight:
                    if (message.Content.StartsWith("~"))
                    {
                        break;
                    }
                    MLogger.Log(content);
                    DialogSystem.Instance.Clear();
                    var matchFight = JsonParse.decode(content);
                    string abattoirFightId = matchFight["FightId"].ToString();
                    bool isAbattoirContinue = (bool)matchFight["isContinue"];
                    Singleton<AbattoirModel>.Instance.NewFight(abattoirFightId, isAbattoirContinue);
                    break;
                case ChatMessageType.AddFriendMsg:
                    if (message.Content.StartsWith("~"))
                    {
                        break;
                    }
                    var addMsgJson = JsonParse.decode(content);
                    // The sender text from "Content" is joined with a localized suffix. The parsed
                    // UID is captured by both callbacks, so accepting or refusing answers the same
                    // request.
                    string addTip = addMsgJson["Content"] + Singleton<LanguageSystem>.Instance.getText("SmeltResultDialog", "hyzd");
                    long uid = (long)addMsgJson["UID"];
                    DialogSystem.Instance.ShowAffirmDialog(addTip, Singleton<LanguageSystem>.Instance.getText("SmeltResultDialog", "tsxx"), () =>
                    {
                        Singleton<FriendModel>.Instance.AgreeAddFriend(uid);
                    }, () =>
                    {
                        Singleton<FriendModel>.Instance.RefuseAddFriend(uid);
                    });
                    break;
                case ChatMessageType.AddFriendSuccess:
                    // This case has no "~" test, so prefixed content is shown with the "~"
                    // stripped.
                    DialogSystem.Instance.ShowConfirmDialog(content);
                    break;
                case ChatMessageType.ManorExit:
                    if (message.Content.StartsWith("~"))
                    {
                        break;
                    }
                    DialogSystem.Instance.ShowConfirmDialog(content);
                    Singleton<SocietyManorModel>.Instance.GetTeamInfo();
                    break;
                case ChatMessageType.ManorJoin:
                    if (message.Content.StartsWith("~"))
                    {
                        break;
                    }
                    DialogSystem.Instance.ShowConfirmDialog(content);
                    Singleton<SocietyManorModel>.Instance.GetTeamInfo();
                    break;
                case ChatMessageType.ManorStartFind:
                    if (message.Content.StartsWith("~"))
                    {
                        break;
                    }
                    // Reuses the abattoir match dialog, switched to the manor-fight variant by its
                    // type argument.
                    DialogSystem.Instance.ShowAbattoirMatchDlg(Galletor.Hunter.View.Dialog.AbattoirMatchDialog.MathDlgType.ManorFight);
                    break;
                case ChatMessageType.ManorEndFind:
                    if (message.Content.StartsWith("~"))
                    {
                        break;
                    }
                    DialogSystem.Instance.Clear();
                    break;
                case ChatMessageType.ManorFight:
                    if (message.Content.StartsWith("~"))
                    {
                        break;
                    }
                    MLogger.Log(content);
                    // Open dialogs, such as the match dialog, are cleared before the fight starts.
                    DialogSystem.Instance.Clear();
                    var manorFight = JsonParse.decode(content);
                    string manorFightId = manorFight["FightId"].ToString();
                    bool isManorContinue = (bool)manorFight["isContinue"];
                    Singleton<SocietyManorModel>.Instance.NewFight(manorFightId, isManorContinue);
                    break;
                case ChatMessageType.UpdataWeekGift:
                    MonoBehaviour.print("发送了吗");
                    if (message.Content.StartsWith("~"))
                        break;
                    // Unlike the channel path, this passes the stripped content; the "~" test
                    // above means nothing is stripped in practice.
                    OnWeekUpdate(new ChatMessage
                    {
                        Type = message.MessageType,
                        SenderId = message.FromUserId,
                        SenderName = message.FromUserName,
                        ReceiverName = message.ToUserName,
                        Content = content,
                        Time = DateTime.Now
                    });
                    break;

                default:
                    Debug.LogWarning("Unknown message type -> " + message.MessageType);
                    break;
            }

            if (chatMsg == null)
                return;

            // Unlike the channel path, Type is not copied onto the chat entry here; only the
            // Channel set in the switch tells entries apart.
            chatMsg.SenderId = message.FromUserId;
            chatMsg.SenderName = message.FromUserName;
            chatMsg.ReceiverName = message.ToUserName;
            chatMsg.Content = content;
            chatMsg.Time = DateTime.Now;

            OnNewChatMessage(chatMsg);
        }

        /// <summary>
        /// Matches the whole content exactly, for example "mail" but not "mail ", and ignores any
        /// other value without logging.
        /// </summary>
        protected virtual void OnSystemNotification(WhisperMessageResponse message)
        {
            switch (message.Content)
            {
                case "gift":
                    OnNewGift();
                    break;

                case "mail":
                    OnNewMail();
                    break;

                case "pay":
                    OnPay();
                    break;

                case "league_approve":
                    OnLeagueApproved();
                    break;

                case "league_kick":
                    OnLeagueKickedOut();
                    break;
            }
        }

        /// <summary>
        /// Empty hooks, reached only through OnSystemNotification, for subclasses to override.
        /// </summary>
        protected virtual void OnNewGift()
        {
        }

        protected virtual void OnNewMail()
        {

        }

        protected virtual void OnPay()
        {

        }

        protected virtual void OnLeagueApproved()
        {

        }

        protected virtual void OnLeagueKickedOut()
        {

        }

        #endregion
    }
}

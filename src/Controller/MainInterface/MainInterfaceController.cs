/*
 * Runs the main interface chat: the Send button handler filters sensitive words from the typed
 * text, then either posts it as a horn broadcast or sends it to the world, league or whisper
 * channel selected in the view. World text is gated by a level-or-VIP requirement and a cooldown,
 * where sending sets waitchatInterval and registers a TimeManager alarm that clears it after
 * chatInterval. SendVoiceMsg routes an uploaded voice clip's URL to the same channels, and
 * PlayVoice hands playback to MicroPhoneController. The whisper partner list keeps at most five
 * entries of user id, name and a third string field.
 */
using System;
using System.Collections.Generic;
using LitJson;
using T2PChat.SimpleChat;
using Galletor.Framework.Log;
using Galletor.Hunter.Config;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Managers;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.MainInterFace;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.Controller.MainInterface
{
    public class MainInterfaceController : BasicSceneController<MainInterFaceView>
    {
        private static readonly MainInterfaceController mInstance = new MainInterfaceController();

        /// <summary>
        /// Each entry is {userId, userName, flag}; AddIntoPriList matches entries on the first two
        /// fields and keeps the list at five or fewer.
        /// </summary>
        private readonly List<string[]> _privateChatUserList = new List<string[]>();

        /// <summary>
        /// chatInterval is the world-chat cooldown, in the units of TimeManager.NowServer;
        /// chatLimitLv and chatLimitVIP are thresholds, and the user must meet at least one of them
        /// to speak in world chat.
        /// </summary>
        public int chatInterval, chatLimitLv, chatLimitVIP;

        private Alarm alarm;

        /// <summary>
        /// Set between sending a world message and the firing of the alarm; CheckIfCanWorldChat
        /// refuses to send while it is true.
        /// </summary>
        private bool waitchatInterval;

        public static MainInterfaceController Instance
        {
            get { return mInstance; }
        }

        public List<string[]> PrivateChatUserList
        {
            get { return _privateChatUserList; }
        }

        private void RegisterAlarm()
        {
            if (alarm != null)
            {
                // Any pending alarm is removed first, so only one cooldown is armed at a time and
                // an older alarm cannot clear the flag early.
                TimeManager.Instance.UnRegisterAlarm(alarm);
            }
            // The alarm time is server time plus the interval, multiplied by 1000: with NowServer
            // 1000 and chatInterval 10 it fires at 1010000.
            alarm = new Alarm((TimeManager.NowServer + chatInterval) * 1000L, () => { waitchatInterval = false; });
            TimeManager.Instance.RegisterAlarm(alarm);
        }

        protected override void OnBind(MainInterFaceView view)
        {
            base.OnBind(view);
            View.Btn_Send.onClick.AddListener(OnSendClick);
        }

        private void OnSendClick()
        {
            // Only trailing whitespace is removed; a message of nothing but spaces becomes empty
            // and is dropped.
            string msg = View.Input_Chat.text.TrimEnd();
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            var size = 0;
            // Each pass asks for one sensitive substring and replaces all of its occurrences with
            // a single "*". The loop stops when no substring is found or after 500 passes, which
            // bounds it if replacements keep producing new matches. Example: one sensitive word
            // appearing twice is replaced in both places on pass 1, and pass 2 finds nothing.
            while (true)
            {
                size++;
                if (size > 500) break;
                string temp = Singleton<LanguageSystem>.Instance.GetSensitiveString(msg);
                if (!string.IsNullOrEmpty(temp))
                {
                    msg = msg.Replace(temp, "*");
                }
                else break;
            }
            // Horn mode skips channel selection and the world cooldown; the input is cleared even
            // when SendHornMsg refuses for lack of items.
            if (View.IsHorn)
            {
                SendHornMsg(msg);
                View.Input_Chat.text = string.Empty;
                return;
            }
            switch (View.CurChannel)
            {
                case ChatChannel.World:
                    if (!CheckIfCanWorldChat()) return;
                    // The cooldown starts before the message is sent, so the next world message is
                    // blocked until the alarm fires.
                    waitchatInterval = true;
                    RegisterAlarm();
                    ChatManager.Instance.SendToWorld(msg);
                    break;
                case ChatChannel.League:
                    if (Singleton<UserModel>.Instance.SocietyId != 0)
                        ChatManager.Instance.SendToLeague(Singleton<UserModel>.Instance.SocietyId.ToString(), msg);
                    else
                        DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("MainInterfaceController", "wjr"));
                    break;
                case ChatChannel.Whisper:
                    // This return and the world-chat refusal both happen before the input is
                    // cleared, so the typed text stays.
                    if (View.CurChoosePri == null) return;
                    ChatManager.Instance.SendToUser(View.CurChoosePri[0], msg);
                    break;
            }
            View.Input_Chat.text = string.Empty;
        }

        public void SendVoiceMsg(string url, string filename, int len)
        {
            switch (View.CurChannel)
            {
                case ChatChannel.World:
                    // Voice messages use the same level-or-VIP gate as text, but not the cooldown.
                    if (Singleton<UserModel>.Instance.Level < chatLimitLv && Singleton<UserModel>.Instance.Viplv < chatLimitVIP)
                    {
                        DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("MainInterFaceView", "chatLimitLvOrVip", chatLimitLv, chatLimitVIP));
                        return;
                    }
                    ChatManager.Instance.SendVoiceMsg(View.CurChannel, url, filename, len);
                    break;
                case ChatChannel.League:
                    ChatManager.Instance.SendVoiceMsg(View.CurChannel, url, filename, len, Singleton<UserModel>.Instance.SocietyId.ToString());
                    break;
                case ChatChannel.Whisper:
                    if (View.CurChoosePri == null) return;
                    ChatManager.Instance.SendPrivateVoiceMsg(View.CurChoosePri[0], url, filename, len);
                    break;
            }
        }

        private bool CheckIfCanWorldChat()
        {
            // A user is refused only when both VIP and level are below their limits: with
            // chatLimitLv 20 and chatLimitVIP 3, a level-10 user at VIP 3 may still speak.
            if (Singleton<UserModel>.Instance.Viplv < chatLimitVIP && Singleton<UserModel>.Instance.Level < chatLimitLv)
            {
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("MainInterFaceView", "chatLimitLvOrVip", chatLimitLv, chatLimitVIP));
                return false;
            }
            if (waitchatInterval)
            {
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getReplaceTxt("MainInterFaceView", "waitchatInterval", chatInterval));
                return false;
            }
            return true;
        }

        private void SendHornMsg(string msg)
        {
            var num = Singleton<PackageModel>.Instance.GetItemNumById(ItemIdEnum.BigHorn);
            // The local BigHorn count is checked before the request; the server reply's
            // packageChange then updates PackageModel.
            if (num < 1)
            {
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("MainInterfaceController", "dlbbz"));
                return;
            }
            var form = new WWWForm();
            form.AddField("message", msg);
            HTTP.JsonAct("?act=User.horn", form, delegate(GameResponse ret)
            {
                if (ret.data["packageChange"] != null)
                {
                    var packageVO = ret.data["packageChange"].GetType<PackageChangeVO>();
                    Singleton<PackageModel>.Instance.ModifyPackage(packageVO);
                }
            });
        }

        public override void Show()
        {
            View.Show();
            List<ChatMessage> temp = new List<ChatMessage>();
            switch (View.CurChannel)
            {
                case ChatChannel.World:
                    // Shows the cached messages for the view's current channel; for whisper with
                    // no partner selected the list stays empty.
                    temp = ChatManager.Instance.WorldChatCache.Messages;
                    break;
                case ChatChannel.League:
                    temp = ChatManager.Instance.LeagueChatCache.Messages;
                    break;
                case ChatChannel.Whisper:
                    if (View.CurChoosePri != null)
                        temp = ChatManager.Instance.GetWisperUserById(View.CurChoosePri[0]).Messages;
                    break;
            }
            View.GetComponent<MainInterFaceView>().ShowChatList(temp);
            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom, HUDViewTopsButtonState.Back);
            // Opening the interface clears the notice on the chat button.
            ShowIconTipsController.Instance.CallNotice(ShowIconTipsController.ButtonName.CombatUI_Chat.ToString(), false);
        }

        private void onSendClick(string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            ChatManager.Instance.SendToWorld(msg);
            View.Input_Chat.text = string.Empty;
        }

        public void PrivateChat(string userId, string userName)
        {
            // New partners start with "0" as the third field.
            var chatUser = new string[] { userId, userName, "0" };
            AddIntoPriList(chatUser);
            View.CurChoosePri = chatUser;
        }

        /// <summary>
		/// 把私聊的dialog添加到 “_privateChatUserList”中,用于ui显示 
		/// </summary>
		/// <param name="chatUser">Chat user.</param>
		public void AddIntoPriList(string[] chatUser)
        {
            string[] user = this._privateChatUserList.Find((str) =>
            {
                if (str[0] == chatUser[0] && str[1] == chatUser[1]) return true;
                else return false;
            });
            // A new id/name pair is appended; an existing pair only has its third field updated
            // and keeps its position.
            if (user == null)
            {
                this._privateChatUserList.Add(chatUser);
            }
            else if (user[2] != chatUser[2])
            {
                user[2] = chatUser[2];
            }
            // Each call adds at most one entry, so removing index 0 once keeps the list at five:
            // adding a sixth partner drops the earliest-added one.
            if (this._privateChatUserList.Count > 5)
            {
                this._privateChatUserList.RemoveAt(0);
            }
        }
        #region 语音播放与上传

        public void PlayVoice(string url, string filename)
        {
            // Playback goes through the audio source of the view's microphone widget.
            MicroPhoneController.Instance.PlayVoice(url, filename, View._microPhone.AudioS);
        }

        #endregion
    }
}

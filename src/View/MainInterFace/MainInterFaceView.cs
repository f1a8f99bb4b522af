/*
 * Shows one chat channel's messages and switches between the world, league and whisper channels.
 * The channel buttons and the CurChoosePri setter all go through SwitchChannel, which stores the
 * channel and asks MainInterfaceController to Show. ShowChatList rebuilds MsgList from whatever
 * list it is given. While enabled, the view re-shows on each new message that fits the current
 * channel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using T2PChat.SimpleChat;
using Galletor.Hunter.Controller.MainInterface;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Managers;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Attribute;

namespace Galletor.Hunter.View.MainInterFace
{
    /// <summary>
    /// 聊天界面：世界、军团、私聊频道的消息列表，输入框、喇叭开关和语音按钮
    /// </summary>
    [RequirePrefab("GUI/MainInterface/MainInterFaceView")]
    public class MainInterFaceView : SceneBase
    {
        private const string MsgItemPath = "GUI/MainInterface/ChatMsgItem";

        public Button Btn_Send;
        public InputField Input_Chat;
        public MicroPhoneBtn _microPhone;
        //大喇叭（全服喇叭消息）
        public Toggle Toggle_Horn;
        //频道切换
        public Button Btn_World;
        public Button Btn_League;
        public Button Btn_Whisper;
        //消息列表
        public Transform MsgList;

        private ChatChannel mCurChannel = ChatChannel.World;

        public ChatChannel CurChannel
        {
            get { return mCurChannel; }
        }

        private string[] mCurChoosePri;

        /// <summary>
        /// 当前私聊对象 {id, 名字, 标记}：选中私聊对象即切到私聊频道
        /// </summary>
        public string[] CurChoosePri
        {
            get { return mCurChoosePri; }
            set
            {
                mCurChoosePri = value;
                // Setting null only clears the partner and leaves the channel as it is.
                if (value != null)
                {
                    SwitchChannel(ChatChannel.Whisper);
                }
            }
        }

        public bool IsHorn
        {
            get { return Toggle_Horn.isOn; }
        }

        protected override void Awake()
        {
            base.Awake();
            Btn_World.onClick.AddListener(() => SwitchChannel(ChatChannel.World));
            Btn_League.onClick.AddListener(() => SwitchChannel(ChatChannel.League));
            Btn_Whisper.onClick.AddListener(() => SwitchChannel(ChatChannel.Whisper));
        }

        // 只在聊天界面显示（激活）时收听新消息：切到别的界面时层被隐藏，不再弹出聊天
        protected override void OnEnable()
        {
            base.OnEnable();
            // This subscription is paired with the one removed in OnDisable, so a hidden view
            // never refreshes the chat.
            ChatManager.Instance.NewMessageReceived += OnNewMessage;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            ChatManager.Instance.NewMessageReceived -= OnNewMessage;
        }

        /// <summary>
        /// 切换频道：私聊时没有选中对象则取最近的私聊对象
        /// </summary>
        private void SwitchChannel(ChatChannel channel)
        {
            mCurChannel = channel;
            List<string[]> users = MainInterfaceController.Instance.PrivateChatUserList;
            // With three whisper users listed, the partner becomes users[2], the last one. An
            // empty list leaves the partner null.
            if (channel == ChatChannel.Whisper && CurChoosePri == null && users.Count > 0)
            {
                // This writes the field, not CurChoosePri, whose setter would call SwitchChannel
                // again and so Show twice.
                mCurChoosePri = users[users.Count - 1];
            }
            MainInterfaceController.Instance.Show();
        }

        private void OnNewMessage(ChatMessage message)
        {
            // System messages count as world messages, so they refresh the world channel only.
            if (message.Channel == mCurChannel || (message.Channel == ChatChannel.System && mCurChannel == ChatChannel.World))
            {
                MainInterfaceController.Instance.Show();
            }
        }

        public void ShowChatList(List<ChatMessage> messages)
        {
            // Old items are removed first so that each call redraws the whole list in the given
            // order instead of adding to it.
            DisplayUtils.DestoryAllChildren(MsgList);
            foreach (ChatMessage message in messages)
            {
                GameObject item = DisplayUtils.CreateUiToParent(MsgItemPath, MsgList);
                // If the item prefab lacks AttrMsgItem, GetComponent returns null and this line
                // throws.
                item.GetComponent<AttrMsgItem>().SetData(message);
            }
        }
    }
}

/*
 * Renders one chat message with sender name, guild tag, avatar, VIP badge, and either text or a
 * voice playback button. SetData keeps the raw message, strips an optional leading tilde, parses
 * the rest as JSON into NormalChatData and draws the row. Any exception during parsing or drawing
 * is logged together with the raw content. Rows whose embedded sender does not match the message's
 * sender, or whose voice data fails the address check, destroy their own GameObject. itemHeight
 * gives the layout height: fixed for voice rows, text-based otherwise.
 */
using System;
using System.Linq;

using Galletor.Hunter.Framework;
using Galletor.Framework.Log;
using Galletor.Hunter.Config;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Common;
using Galletor.Hunter.Controller.MainInterface;
using Galletor.Hunter.Model.Friends;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Util.Tools;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.Controller.Attribute;




namespace Galletor.Hunter.View.Attribute
{
    public class AttrMsgItem:MonoBehaviour
    {
        //聊天的item
        public Text Txt_Name;
        public Text Txt_Content;
        public Button Btn_Voice;
        public Image Image_Photo;
        public Image Image_PhotoIcon;
        public ImgStrView ISV_Vip;
        /// <summary>
        /// Raw message and its parsed JSON payload; itemHeight and the click handlers read both, so
        /// SetData must have succeeded first.
        /// </summary>
        private T2PChat.SimpleChat.ChatMessage _data;
        private NormalChatData ChatUserData;
        private string _voiceUrl;
        private string _voiceFilename;

        /// <summary>
        /// Voice rows are a fixed 70; text rows use the content text's rect height plus 40, e.g. 30
        /// gives 70.
        /// </summary>
        public float itemHeight
        {
            get
            {
                if (_data.Type == T2PChat.Data.ChatMessageType.UserVoice || ChatUserData.Type == 2)
                {
                    return 70;
                }
                else
                {
                    float _offset = this.Txt_Content.GetComponent<RectTransform>().rect.height;
                    return _offset + 40;
                }
            }
        }

        public void SetData(T2PChat.SimpleChat.ChatMessage data)
        {
            _data = data;
            // updateView runs inside the try, so its exceptions are logged as well.
            try
            {
                string tempStr = _data.Content;
                if (tempStr.StartsWith("~"))
                {
                    tempStr = tempStr.Substring(1);
                }
                ChatUserData = JsonMapper.ToObject<NormalChatData>(tempStr);
                updateView();
            }
            catch (System.Exception)
            {
                MLogger.LogError(_data.Content,null);
            }

        }

        void updateView()
        {
            if (_data == null)
            {
                return;
            }

            // The payload's UID must equal SenderId and its UName must contain SenderName;
            // otherwise the row is destroyed unless SenderId starts with php.
            if (ChatUserData.UID != _data.SenderId || !ChatUserData.UName.Contains(_data.SenderName))
            {
                if (!_data.SenderId.StartsWith("php"))
                {
                    Destroy(this.gameObject);
                    return;
                }
            }

            Txt_Name.text = ChatUserData.UName;
            if (ChatUserData.SocietyID != 0)
            {
                Txt_Name.text += "<color=fuchsia>[" + ChatUserData.SocietyName + "]</color>";
            }
            string _imagePhotoName = string.Empty;
            // Sex 1, 2 and 3 pick the man, woman and barbarian avatar; any other value uses the
            // man avatar.
            switch (ChatUserData.Sex)
            {
                case 1:
                    _imagePhotoName = "icon/man_74";
                    break;
                case 2:
                    _imagePhotoName = "icon/woman_74";
                    break;
                case 3:
                    _imagePhotoName = "icon/barbarian_74";
                    break;
                default:
                    _imagePhotoName = "icon/man_74";
                    break;
            }
            Image_Photo.overrideSprite = Resources.Load(_imagePhotoName, typeof(Sprite)) as Sprite;
            // Listeners are cleared first so repeated updates do not stack click handlers.
            if (Image_PhotoIcon.GetComponent<Button>() != null)
            {
                Image_PhotoIcon.GetComponent<Button>().onClick.RemoveAllListeners();
                Image_PhotoIcon.GetComponent<Button>().onClick.AddListener(ClickHead);
            }

            // VIP level 0 uses head icon 1, while the badge still receives the real level.
            string _VipLevel = (ChatUserData.VipLv == 0) ? "1" : ChatUserData.VipLv.ToString();

            Image_PhotoIcon.overrideSprite = Resources.Load<Sprite>("icon/headIcon/" + _VipLevel);

            ISV_Vip.SetValue(ChatUserData.VipLv, false, ImgStrView.PivotType.Left);

            // A row counts as voice if the chat type is UserVoice or the payload Type is 2; its
            // Content is itself JSON holding Address, FileName and Length.
            if (_data.Type == T2PChat.Data.ChatMessageType.UserVoice || ChatUserData.Type == 2)
            {
                Txt_Content.gameObject.SetActive(false);
                Btn_Voice.gameObject.SetActive(true);
                JsonData jasonData = JsonParse.decode(ChatUserData.Content);
                // The Address value is cast to bool, and when that is false the row is destroyed.
                if (!(bool)jasonData["Address"])
                {
                    Destroy(this.gameObject);
                    return;
                }
                _voiceUrl = jasonData["Address"].GetType<string>();
                _voiceFilename = jasonData["FileName"].GetType<string>();
                // Length is shown with a trailing double quote.
                Btn_Voice.transform.Find("Text").GetComponent<Text>().text = jasonData["Length"] + "\"";
                Btn_Voice.onClick.RemoveAllListeners();
                Btn_Voice.onClick.AddListener(ClickVoiceMsg);
            }
            else
            {
                string _content = ChatUserData.Content;
                Txt_Content.text = _content;
                Txt_Content.gameObject.SetActive(true);
                Btn_Voice.gameObject.SetActive(false);
            }
        }

        void ClickHead()
        {
            // The member menu opens at the mouse position, with btns passed as its button flags.
            Vector3 v = Input.mousePosition;

            bool[] btns = { true, false, false, false, true };

            DialogSystem.Instance.ShowSocietyMemberBtnList(v, null, (MemberBtnListDialog.ButtonName name) =>
            {
                switch (name)
                {
                    case MemberBtnListDialog.ButtonName.ViewInfo:
                        // Viewing info opens the sender's profile with MainInterfaceController's
                        // Show as the follow-up action.
                        AttributeController.Instance.ShowUser(ChatUserData.UID, MainInterfaceController.Instance.Show);
                        break;
                    case MemberBtnListDialog.ButtonName.AddFriend:
                        // UID is parsed as an int for the friend request.
                        FriendModel.Instance.AddFriend(int.Parse(ChatUserData.UID));
                        break;
                }
            }, btns);
        }

        void ClickVoiceMsg()
        {
            // Plays the voice file using the address and file name saved in updateView.
            MainInterfaceController.Instance.PlayVoice(_voiceUrl, _voiceFilename);
        }
    }
}

/*
 * Fills one mail row with a type icon, title, the first 20 characters of the content and a send
 * date. Its button opens the detail dialog for the mail stored by SetMail.
 */
using System;
using Galletor.Hunter.Controller.Mail;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Activity;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Controller.Props;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Model.Mail;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Mail
{
    /// <summary>
    ///     邮件详情
    /// </summary>
    public class MailDetail : MonoBehaviour
    {
        /// <summary>
        ///     图标
        /// </summary>
        public Image IconImage;

        /// <summary>
        ///     邮件名称
        /// </summary>
        public Text MailName;

        /// <summary>
        ///     邮件介绍
        /// </summary>
        public Text MailIntro;

        /// <summary>
        ///     发放日期
        /// </summary>
        public Text MailDate;

        /// <summary>
        ///     领取按钮
        /// </summary>
        public Button GetBtn;

        /// <summary>
        ///     邮件数据
        /// </summary>
        public MailVo MailInfo;

        /// <summary>
        /// Sets the button image to the sprite at the path from ResourceManager.GetPath; the
        /// "GetBtn/Image" child must exist.
        /// </summary>
        private void Awake()
        {
            var path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-chakan");
            transform.Find("GetBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        /// <summary>
        ///     设置数据
        /// </summary>
        /// <param name="info">数据</param>
        public void SetMail(MailVo info)
        {
            MailInfo = info;

            // Only types 1, 2 and 3 set an icon; any other type leaves whatever overrideSprite the
            // image already had.
            switch (info.type)
            {
                case 1:
                    IconImage.overrideSprite = Resources.Load("icon/Mail/SystemIcon", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    IconImage.overrideSprite = Resources.Load("icon/Mail/PVPIcon", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    IconImage.overrideSprite = Resources.Load("icon/Mail/ActivityIcon", typeof(Sprite)) as Sprite;
                    break;
            }

            MailName.text = info.title;
            // Content is cut to 20 characters, so a 35-character text shows its first 20 and an
            // 8-character text shows all 8; null content gives an empty label.
            if (info.content != null)
                MailIntro.text = info.content.Substring(0, info.content.Length > 20 ? 20 : info.content.Length);
            else
                MailIntro.text = string.Empty;

            // ct is read as seconds since 1970-01-01. That moment is converted to local time, then
            // ct seconds are added; for example, ct = 86400 gives one day later. "d" prints the
            // current culture's short date.
            DateTime dt = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            DateTime usedT = dt.AddSeconds(info.ct);

            MailDate.text = usedT.ToString("d");

            // Assigning a new event object replaces every earlier listener, including any set in
            // the Inspector, so repeated SetMail calls never stack handlers.
            Button.ButtonClickedEvent b = new Button.ButtonClickedEvent();

            b.AddListener(() =>
            {
                GetMailBtn();
            });

            GetBtn.onClick = b;
        }

        /// <summary>
        ///     打开邮件详细界面
        /// </summary>
        private void GetMailBtn()
        {
            // Reads MailInfo when the button is clicked, so it uses the mail from the most recent
            // SetMail call.
            DialogSystem.Instance.ShowMailDetailDialog(MailInfo);
        }
    }
}

/*
 * Confirms a package action. init shows a message and a number and stores the OK and cancel
 * callbacks. handleOK and handleCancel each request close first, then run the matching callback if
 * one was given.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.HeroTasks;
using Galletor.Hunter.Controller.Vip;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Debuger;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Task;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Vip;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Dialog/PackageDialog")]
    class PackageDialog : Framework.Dialog.DialogBase
    {
        /// <summary>
        /// _content and _num hold the last values passed to init.
        /// </summary>
        private string _content;
        private string _num;
        private Action _okFunc;
        private Action _cancelFunc;
        public Text txt_content;
        public Text txt_num;

        protected override void Awake()
        {
            base.Awake();
            // Sets the localized title text and the localized cancel and confirm label sprites.
            CachedTransform.Find("Background/Back/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("dialog", "packageTitle");
            string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-quxiao");
            CachedTransform.Find("Cancel/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-queren-red");
            CachedTransform.Find("Ok/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        public void init(string content, string num, Action okFunc, Action cancelFunc)
        {
            _content = content;
            _num = num;
            _okFunc = okFunc;
            _cancelFunc = cancelFunc;
            txt_content.text = _content;
            txt_num.text = _num;
        }

        public void handleOK()
        {
            // Close is requested before the callback runs, so anything the callback opens comes
            // after this dialog's close request.
            close();

            if (_okFunc != null)
            {
                _okFunc();
            }
        }

        public void handleCancel()
        {
            close();

            if (_cancelFunc != null)
            {
                _cancelFunc();
            }
        }

        /// <summary>
        /// Creates and shows a ConfirmDialog, not a PackageDialog, and returns the creation
        /// request.
        /// </summary>
        public Framework.MonoView.CreateViewRequest<ConfirmDialog> Create()
        {
            var request = Framework.MonoView.Create<ConfirmDialog>();
            request.View.Show();
            return request;
        }
    }
}

/*
 * Prompts for a line of text. init sets the message, title and character limit and stores two
 * callbacks. The OK and cancel handlers close the dialog before calling the matching callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Dialog/InputDialog")]
    public class InputDialog: DialogBase
    {
        private Action<string> _okFunc;
        private Action _cancelFunc;
        public Text txt_content;
        public Text TopName;

        public Text InputText;
        protected override void Awake()
        {
            String path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-quxiao");
            CachedTransform.Find("Info/btns/useItem/cancel_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-queren-red");
            CachedTransform.Find("Info/btns/useItem/ok_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
        public void init(string content,string topname,int limitNum, Action<string> okFunc, Action cancelFunc)
        {
            _okFunc = okFunc;
            _cancelFunc = cancelFunc;
            this.txt_content.text = content;
            // The limit is set on the InputField that is the parent of the InputText label; in
            // Unity a limit of 0 means no limit.
            InputText.transform.parent.GetComponent<InputField>().characterLimit = limitNum;
            this.TopName.text = topname;
        }

        public void handleOK()
        {
            close();
            if (_okFunc != null)
            {
                // Runs after close() and passes the text currently shown in InputText.
                _okFunc(InputText.text);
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
        /// Builds a new InputDialog through MonoView.Create and shows it; the returned request
        /// exposes that instance as View.
        /// </summary>
        public MonoView.CreateViewRequest<InputDialog> Create()
        {
            MonoView.CreateViewRequest<InputDialog> Request = MonoView.Create<InputDialog>();
            Request.View.Show();
            return Request;
        }

    }

}

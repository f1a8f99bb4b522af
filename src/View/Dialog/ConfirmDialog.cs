/*
 * A one-message confirmation dialog. Awake sets the confirm button's label sprite, and init shows
 * the text and stores the callbacks. handleOK or handleCancel closes the dialog before invoking
 * the matching callback and skips a null one.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Util.Chars;
using Galletor.Hunter.Manager;
using System;


namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Dialog/ConfirmDialog")]
    class ConfirmDialog : DialogBase
    {
        private string _content;
        private Action _okFunc;
        private Action _cancelFunc;

        public Text txt_content;

        protected override void Awake()
        {
            var affirmImg = ResourceManager.GetPath(false, true, "Common/WenZi/zi-queren-red");
            var affirmSpr = Resources.Load<Sprite>(affirmImg);
            var affirmImage = CachedTransform.Find("Button/Image").GetComponent<Image>();
            affirmImage.sprite = affirmSpr;
        }
        public void init(string content, Action okFunc, Action cancelFunc)
        {
            _content = content;
            _okFunc = okFunc;
            _cancelFunc = cancelFunc;
            // Callbacks are replaced on each init, so only the latest pair runs.
            txt_content.text = _content;
        }

        public void handleOK()
        {
            close();
            if (_okFunc != null)
                _okFunc();
        }

        public void handleCancel()
        {
            close();
            if (_cancelFunc != null)
                _cancelFunc();
        }

        /// <summary>
        /// Creates and shows a separate ConfirmDialog through MonoView.Create and returns its
        /// request; this instance is not touched.
        /// </summary>
        public Galletor.Hunter.Framework.MonoView.CreateViewRequest<ConfirmDialog> Create()
        {
            var req = Galletor.Hunter.Framework.MonoView.Create<ConfirmDialog>();
            req.View.Show();
            return req;
        }
    }
}

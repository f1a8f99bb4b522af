/*
 * A two-button confirmation dialog with a title. Awake puts sprites resolved through
 * ResourceManager.GetPath on the cancel and confirm buttons. init fills in the text, stores the
 * callbacks and can grey out cancel. handleOK or handleCancel closes the dialog and then runs the
 * matching callback.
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
    [RequirePrefab("GUI/Dialog/AffirmDialog")]
    class AffirmDialog : DialogBase
    {
        private string _content;
        private Action _okFunc;
        private Action _cancelFunc;

        public Text txt_content;
        public Text TopName;

        protected override void Awake()
        {
            var cancelImg = ResourceManager.GetPath(false, true, "Common/WenZi/zi-quxiao");
            var cancelSpr = Resources.Load<Sprite>(cancelImg);
            // The paths below are relative to the prefab root, so they must match its hierarchy.
            var cancelImage = CachedTransform.Find("ItemTips/btns/useItem/cancel_btn/Image").GetComponent<Image>();
            cancelImage.sprite = cancelSpr;
            var affirmImg = ResourceManager.GetPath(false, true, "Common/WenZi/zi-queren-red");
            var affirmSpr = Resources.Load<Sprite>(affirmImg);
            var affirmImage = CachedTransform.Find("ItemTips/btns/useItem/ok_btn/Image").GetComponent<Image>();
            affirmImage.sprite = affirmSpr;
        }
        public void init(string content, string topname, Action okFunc, Action cancelFunc,bool CancelToUse)
        {
            _content = content;
            _okFunc = okFunc;
            _cancelFunc = cancelFunc;
            // True disables cancel and greys both the button and its label; false restores them,
            // so a reused dialog does not keep an earlier disabled state.
            if(CancelToUse)
            {
            CachedTransform.Find("ItemTips/btns/useItem/cancel_btn").GetComponent<Button>().interactable = false;
            CachedTransform.Find("ItemTips/btns/useItem/cancel_btn").GetComponent<Image>().material= Resources.Load<Material>("Materials/Grey Material");           
            CachedTransform.Find("ItemTips/btns/useItem/cancel_btn/Image").GetComponent<Image>().material = Resources.Load<Material>("Materials/Grey Material");
            }
            else
            {
            CachedTransform.Find("ItemTips/btns/useItem/cancel_btn").GetComponent<Button>().interactable = true;
            CachedTransform.Find("ItemTips/btns/useItem/cancel_btn").GetComponent<Image>().material = null;
            CachedTransform.Find("ItemTips/btns/useItem/cancel_btn/Image").GetComponent<Image>().material = null;
            }
            txt_content.text = _content;
            TopName.text = topname;
        }
        public void handleOK()
        {
            // Closing happens before the callback runs; a null callback only closes the dialog.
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
        /// Creates and shows a separate AffirmDialog through MonoView.Create and returns its
        /// request; this instance itself is not touched.
        /// </summary>
        public Galletor.Hunter.Framework.MonoView.CreateViewRequest<AffirmDialog> Create()
        {
            var req = Galletor.Hunter.Framework.MonoView.Create<AffirmDialog>();
            req.View.Show();
            return req;
        }
    }
}

/*
 * Shows a text tip on a background sized to fit the text. It calls an optional callback when the
 * dialog is destroyed, and it closes when the mask is clicked.
 */
using UnityEngine;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Dialog/TipsDialog")]
    public class TipsDialog : DialogBase
    {
        [SerializeField]
        public Text TipsText;
        [SerializeField]
        public Image Background;


        System.Action _callback = null;

        public void Init(string showText,int width, System.Action callback)
        {
            Debug.Log("出现在TOP层的而是这个吗");
            _callback = callback;
            // Width 400 gives a 400×100 text box and a background 430 wide. If the text then has a
            // preferredHeight of 60, the background is 80 tall. The text must be assigned before
            // preferredHeight is read.
            TipsText.GetComponent<RectTransform>().sizeDelta = new Vector2(width, 100);
            TipsText.text = showText;
            Background.GetComponent<RectTransform>().sizeDelta = new Vector2(width + 30, TipsText.preferredHeight + 20);
        }

        protected override void OnDestroy()
        {
            // The callback runs however the dialog goes away, whether through close, a mask click
            // or destroying its object.
            if (_callback != null)
                _callback();
            base.OnDestroy();
        }

        protected override void Awake()
        {
            base.Awake();
            // Set after base.Awake, so this value is the one in force.
            isClickMaskClose = true;
        }

        public override void close()
        {
            Dispose();
        }

        /// <summary>
        /// Creates and shows a new TipsDialog, not this one, and returns the request for it.
        /// </summary>
        public MonoView.CreateViewRequest<TipsDialog> Create()
        {
            MonoView.CreateViewRequest<TipsDialog> _mgr = MonoView.Create<TipsDialog>();
            _mgr.View.Show();
            return _mgr;
        }
    }
}

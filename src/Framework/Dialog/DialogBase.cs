/*
 * Base class for dialogs. On show, it adds a full-size mask once and plays a scale-in animation.
 * On dispose, it hands itself back to DialogSystem if the system still holds it. Clicks on the
 * mask close the dialog only when isClickMaskClose is set.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.Framework.Dialog
{
    /// <summary>
    /// 弹窗基类：由 DialogSystem 显示在弹窗层；显示时有缩放动效（完成后 hasShowComplete），
    /// 背后有一层遮罩，isClickMaskClose 为 true 时点遮罩关闭；关闭即释放，DialogSystem 接着显示下一个
    /// </summary>
    public class DialogBase : MonoView
    {
        private const string MaskName = "Mask";

        /// <summary>点击遮罩是否关闭弹窗</summary>
        protected bool isClickMaskClose;

        /// <summary>显示动效是否已完成</summary>
        public bool hasShowComplete;

        private Button mMaskButton;

        public virtual void close()
        {
            this.Dispose();
        }

        protected override void OnShow()
        {
            base.OnShow();
            this.addMask();
            // Cleared before the animation starts, so the flag stays false while the animation
            // runs.
            this.hasShowComplete = false;
            this.ShowEffect();
        }

        /// <summary>显示动效：从 0.8 倍放大到原大小</summary>
        protected virtual void ShowEffect()
        {
            this.CachedTransform.localScale = Vector3.one * 0.8f;
            // Scales from 0.8 to 1 over 0.2 seconds; only then does hasShowComplete become true.
            this.CachedTransform.DOScale(Vector3.one, 0.2f).OnComplete(() => this.hasShowComplete = true);
        }

        protected override void OnDispose()
        {
            DialogSystem system = FindObjectOfType<DialogSystem>();
            // Close is only called when the system holds this dialog, either as current or queued,
            // so disposing a dialog it doesn't know leaves the system alone.
            if (system != null && (system.CurDialog == this || system.Dialogs.Contains(this)))
            {
                system.Close(this);
            }
            base.OnDispose();
        }

        private void addMask()
        {
            // Setup runs once per instance, so showing again doesn't add a second click listener.
            if (this.mMaskButton != null)
                return;

            // A child named "Mask" that already exists in the prefab is reused rather than
            // replaced.
            Transform mask = this.CachedTransform.Find(MaskName);
            if (mask == null)
            {
                GameObject obj = new GameObject(MaskName, typeof(RectTransform));
                obj.AddComponent<Image>().color = new Color(0, 0, 0, 0.5f);
                mask = obj.transform;
                mask.SetParent(this.CachedTransform, false);
                // Zero-to-one anchors with a zero size delta stretch the mask over the whole
                // dialog rect.
                RectTransform rect = (RectTransform)mask;
                rect.anchorMin = Vector2.zero;
                rect.anchorMax = Vector2.one;
                rect.sizeDelta = Vector2.zero;
                // Placed as the first child so it draws behind the dialog content and takes clicks
                // only where nothing else does.
                mask.SetAsFirstSibling();
            }
            this.mMaskButton = mask.GetComponent<Button>();
            if (this.mMaskButton == null)
                this.mMaskButton = mask.gameObject.AddComponent<Button>();
            this.mMaskButton.onClick.AddListener(this.onMaskClick);
        }

        private void onMaskClick()
        {
            if (this.isClickMaskClose)
                this.close();
        }
    }
}

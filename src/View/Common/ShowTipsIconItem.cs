/*
 * Shows a guide hint on the button named by BtnName. For HUDNew this is a blinking "newIcon"
 * child; for NormalBtn and BtnWithIcon it is a looping sprite-sheet effect from the UIUVEffectItem
 * on the same object. While enabled, it listens to ShowIconTipsController's show, hide and
 * new-icon events and registers itself under BtnName. Show and hide events carry lists of button
 * names, and the component acts only when one of them matches. The isShow flag keeps show, hide
 * and restart from acting twice, and each show after the first notifies the controller through
 * HasNewIconShow.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Core;
using Galletor.Hunter.Controller.Common;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Common
{
    /// <summary>
    /// 新手引导按钮特效组件
    /// </summary>
    public class ShowTipsIconItem : MonoBehaviour
    {
        /// <summary>
        /// ShortBtn and LongBtn have no case in the show, hide or restart switches, so those types
        /// display nothing.
        /// </summary>
        public enum ShowIconType
        {
            HUDNew, //HUD界面的new图标闪烁显示
            ShortBtn,
            NormalBtn,
            LongBtn,
            BtnWithIcon,
        }

        public ShowIconType ShowType;
        /// <summary>
        /// It is compared with the enum member names in the controller's lists, so it has to spell
        /// a ShowIconTipsController.ButtonName exactly.
        /// </summary>
        public string BtnName;
        /// <summary>
        /// The show helpers set it and the hide helpers clear it; it guards against showing or
        /// hiding twice.
        /// </summary>
        private bool isShow;

        /// <summary>
        /// 新手引导Icon对象
        /// </summary>
        private Image _NewIcon;
        /// <summary>
        /// Lets the first show pass without calling HasNewIconShow.
        /// </summary>
        private bool isfirst = true;
        #region 外部方法
        /// <summary>
        /// 执行触发特效
        /// </summary>
        private void GetChangeSign(ShowIconTipsController.ButtonName[] ChangeList)
        {
            if (isShow)
            {
                return;
            }
            for (int i = 0; i < ChangeList.Length; i++)
            {
                // Enum values are matched by name, so BtnName "Foo" matches ButtonName.Foo; the
                // first match triggers and the loop stops.
                if (ChangeList[i].ToString() == BtnName)
                {
                    ShowTipsIcon();
                    break;
                }
            }
        }

        /// <summary>
        /// 执行隐藏特效
        /// </summary>
        private void GetHideSign(ShowIconTipsController.ButtonName[] ChangeList)
        {
            if (!isShow)
            {
                return;
            }
            for (int i = 0; i < ChangeList.Length; i++)
            {
                if (ChangeList[i].ToString() == BtnName)
                {
                    HideIcon();
                    break;
                }
            }
        }

        /// <summary>
        /// 展示特效
        /// </summary>
        private void ShowTipsIcon()
        {
            if (!isfirst)
            {
                // This runs before the isShow check, so a repeated show request still notifies the
                // controller even though nothing is redrawn.
                ShowIconTipsController.Instance.HasNewIconShow();
            }
            isfirst = false;
            if (isShow)
                return;
            switch (ShowType)
            {
                case ShowIconType.HUDNew:
                    // The icon is looked up on every show; a missing "newIcon" child leaves
                    // _NewIcon null, and ShowNewNIcon then does nothing.
                    _NewIcon = transform.Find("newIcon") == null ? null : transform.Find("newIcon").GetComponent<Image>();
                    ShowNewNIcon();
                    break;
                case ShowIconType.NormalBtn:
                    showNormalBtnIcon();
                    break;
                case ShowIconType.BtnWithIcon:
                    showIconBtnIcon();
                    break;
            }
        }

        /// <summary>
        /// 重置特效
        /// </summary>
        private void RestartIcon()
        {
            if (!isShow)
                return;
            switch (ShowType)
            {
                case ShowIconType.HUDNew:
                    RestartNIcon();
                    break;
                case ShowIconType.NormalBtn:
                    restartNormalBtnIcon();
                    break;
                case ShowIconType.BtnWithIcon:
                    restartIconBtnIcon();
                    break;
            }
        }

        /// <summary>
        /// 隐藏特效
        /// </summary>
        private void HideIcon()
        {
            if (!isShow)
                return;
            switch (ShowType)
            {
                case ShowIconType.HUDNew:
                    HideNewNIcon();
                    break;
                case ShowIconType.NormalBtn:
                    hideNormalBtnIcon();
                    break;
                case ShowIconType.BtnWithIcon:
                    hideIconBtnIcon();
                    break;
            }
        }
        #endregion

        /// <summary>
        /// 显示HUDNew的提示界面
        /// </summary>
        private void ShowNewNIcon()
        {
            if (_NewIcon == null || isShow)
            {
                return;
            }
            isShow = true;
            _NewIcon.gameObject.SetActive(true);
            // Starts the blink loop: HideIconFunc fades to 0 over 1 s, and its completion calls
            // ShowIconFunc, which fades back to 1 over 1 s. The two keep alternating while isShow
            // holds.
            HideIconFunc();

        }

        /// <summary>
        /// 隐藏HUDNew的提示界面
        /// </summary>
        private void HideNewNIcon()
        {
            if (_NewIcon == null)
                return;
            // Running fades are not killed here; when the current fade finishes, its callback sees
            // isShow false and snaps the icon's alpha to 1 instead of continuing the loop.
            isShow = false;
            _NewIcon.gameObject.SetActive(false);
        }

        /// <summary>
        /// 重置HUDNew的提示界面
        /// </summary>
        public void RestartNIcon()
        {
            if (isShow && _NewIcon != null)
            {
                // Only the image's tweens are killed; clearing isShow lets ShowNewNIcon pass its
                // guard and start a fresh loop.
                _NewIcon.DOKill();
                isShow = false;
                ShowNewNIcon();
            }
        }

        
        /// <summary>
        /// 提示界面闪烁
        /// </summary>
        private void ShowIconFunc()
        {
            if (isShow)
            {
                _NewIcon.DOFade(1f, 1).OnComplete(HideIconFunc);
                // The icon's first child must hold a Text, which fades in step with the image.
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(1f, 1f);
            }
            else
            {
                _NewIcon.DOFade(1.0f, 0f);
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(1f, 0f);
            }
        }

        /// <summary>
        /// 提示界面闪烁
        /// </summary>
        private void HideIconFunc()
        {
            if (isShow)
            {
                _NewIcon.DOFade(0f, 1).OnComplete(ShowIconFunc);
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(0f, 1f);
            }
            else
            {
                _NewIcon.DOFade(1.0f, 0f);
                // When stopped, the image returns to full alpha but its text is left at 0, whereas
                // ShowIconFunc's stopped branch sets both to 1.
                _NewIcon.transform.GetChild(0).GetComponent<Text>().DOFade(0f, 0f);
            }
        }

        #region 按钮特效设置
        /// <summary>
        /// 显示按钮特效
        /// </summary>
        private void showNormalBtnIcon()
        {
            if (isShow)
                return;
            isShow = true;
            UIUVEffectItem effects = GetComponent<UIUVEffectItem>();
            var r = Resources.Load<Texture2D>("VFX/Textures/u_bt_1");
            // A 4x4 sheet with 16 frames at 15 fps, drawn at twice the size. SetConfig also queues
            // a Show for the next frame, while the explicit Show builds the effect now.
            effects.SetConfig(r, 4, 4, new Vector3(2, 2, 2), 16, 15);
            effects.Show();
        }

        /// <summary>
        /// 隐藏按钮特效
        /// </summary>
        private void hideNormalBtnIcon()
        {
            if (!isShow)
                return;
            isShow = false;
            UIUVEffectItem effects = GetComponent<UIUVEffectItem>();
            // Destroying the effect also clears its texture, so the next show must call SetConfig
            // again, as the show and restart helpers do.
            effects.DestoryEffect();
        }

        /// <summary>
        /// 重置按钮特效
        /// </summary>
        private void restartNormalBtnIcon()
        {
            if (!isShow)
                return;
            UIUVEffectItem effects = GetComponent<UIUVEffectItem>();
            // The effect is destroyed and rebuilt so the new animation starts again from frame 1.
            effects.DestoryEffect();
            var r = Resources.Load<Texture2D>("VFX/Textures/u_bt_1");
            effects.SetConfig(r, 4, 4, new Vector3(2, 2, 2), 16, 15);
            effects.Show();
        }
        #endregion

        #region 带Icon的按钮特效
        /// <summary>
        /// 显示带Icon的按钮特效
        /// </summary>
        private void showIconBtnIcon()
        {
            if (isShow)
                return;
            isShow = true;
            UIUVEffectItem effects = GetComponent<UIUVEffectItem>();
            var r = Resources.Load<Texture2D>("VFX/Textures/u_bt_4");
            // Same layout as the normal button effect, but with the u_bt_4 texture.
            effects.SetConfig(r, 4, 4, new Vector3(2, 2, 2), 16, 15);
            effects.Show();
        }

        /// <summary>
        /// 隐藏带Icon的按钮特效
        /// </summary>
        private void hideIconBtnIcon()
        {
            if (!isShow)
                return;
            isShow = false;
            UIUVEffectItem effects = GetComponent<UIUVEffectItem>();
            effects.DestoryEffect();
        }

        /// <summary>
        /// 重置显示带Icon的按钮特效
        /// </summary>
        private void restartIconBtnIcon()
        {
            if (!isShow)
                return;
            UIUVEffectItem effects = GetComponent<UIUVEffectItem>();
            effects.DestoryEffect();
            var r = Resources.Load<Texture2D>("VFX/Textures/u_bt_4");
            effects.SetConfig(r, 4, 4, new Vector3(2, 2, 2), 16, 15);
            effects.Show();
        }
        #endregion

        #region 事件监听注册反注册方法
        protected void OnEnable()
        {
            ShowIconTipsController.Instance.CanShowIcon  += GetChangeSign;
            ShowIconTipsController.Instance.HasNewIcon += RestartIcon;
            ShowIconTipsController.Instance.CanHideIcon  += GetHideSign;
            // Registered under BtnName; OnDisable undoes each of these four steps, so a disabled
            // item receives no events.
            ShowIconTipsController.Instance.RegisterNotice(this, BtnName);
        }
        protected void OnDisable()
        {
            ShowIconTipsController.Instance.CanShowIcon -= GetChangeSign;
            ShowIconTipsController.Instance.HasNewIcon -= RestartIcon;
            ShowIconTipsController.Instance.CanHideIcon -= GetHideSign;
            ShowIconTipsController.Instance.UnRegisterNotice(this);
        }
        /// <summary>
        /// Shows or hides the hint directly, skipping the button-name match that the event handlers
        /// use.
        /// </summary>
        public void Notice(bool show)
        {
            if (show)
            {
                ShowTipsIcon();
            }
            else
            {
                HideIcon();
            }
        }
        #endregion
    }
}

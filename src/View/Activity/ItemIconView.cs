/*
 * Renders one inventory slot for an item: its icon, a quality frame with an optional animated
 * effect, and a count or level label. Clicks on the frame's Button are sent to a callback the
 * caller supplies. Init fills the slot from a PackageInfoVO, while InitAddIcon, SetNoneIcon and
 * hideGodHeadEquipIcon switch it to empty variants through SetMode, which each of them calls first
 * to reset every child. The "new" marker blinks because ShowIconFunc and HideIconFunc chain
 * DOTween fades into each other while isShow stays true. Clearing isShow ends the loop at full
 * opacity once the running fade finishes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Framework.Log;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;

namespace Galletor.Hunter.View.Activity
{

    public class ItemIconView : MonoBehaviour
    {


        /// <summary>
        /// The fifth entry is the midpoint between red and yellow, an orange.
        /// </summary>
        public static Color[] QualityColor = new Color[6] { Color.white, Color.green, Color.blue, Color.magenta, Color.Lerp(Color.red, Color.yellow, 0.5f), Color.red };

        public Image Icon;

        public Text NumText;

        public Text LvText;

        public Image DiamondImg;

        public Image _NewIcon;

        public UIUVEffectItem Effect;

        public GameObject Name;

        /// <summary>
        /// Item currently shown; the click lambda reads this field when clicked rather than
        /// capturing the value passed to Init.
        /// </summary>
        private PackageInfoVO _info;

        /// <summary>
        /// True while the blink loop of _NewIcon should keep running; it also stops ShowNewNIcon
        /// from starting a second loop.
        /// </summary>
        bool isShow = false;

        /// <summary>
        /// 额外拓展数据
        /// </summary>
        object _extraData;

        /// <summary>
        /// Order matters: SetMode resets all children and the frame, HideNewNIcon stops the blink
        /// loop, and then SetItemInfo fills in the item. Listeners are cleared before adding so a
        /// reused view does not stack handlers, and the lambda reads _info and _extraData at click
        /// time, so SetExtraData may be called after Init.
        /// </summary>
        public void Init(PackageInfoVO info, System.Action<PackageInfoVO,object> click, bool IsScene = false)
        {

            _info = info;
            SetMode(false);
            HideNewNIcon();
            SetItemInfo(IsScene);
            Effect.GetComponent<Button>().onClick.RemoveAllListeners();
            Effect.GetComponent<Button>().onClick.AddListener(() => { click(_info, _extraData); });

        }

        /// <summary>
        /// Shows an empty slot with the blinking marker. RestartNIcon acts only if the loop is
        /// already running and restarts it from the beginning; otherwise ShowNewNIcon starts it.
        /// The callback receives only the extra data.
        /// </summary>
        public void InitAddIcon(System.Action<object> click)
        {

            SetMode(true);
            RestartNIcon();
            ShowNewNIcon();
            Effect.GetComponent<Button>().onClick.RemoveAllListeners();
            Effect.GetComponent<Button>().onClick.AddListener(() => { click(_extraData); });
        }

        /// <summary>
        /// Empty slot without the marker: SetMode(true) turns _NewIcon on and this turns it off
        /// again, while click listeners are left as they were.
        /// </summary>
        public void SetNoneIcon()
        {
            SetMode(true);
            //隐藏
            if (_NewIcon != null)
                _NewIcon.gameObject.SetActive(false);
        }

        /// <summary>
        /// SetMode(false) re-shows Icon and NumText with whatever they last held; the marker is
        /// hidden and all click listeners are removed, so the slot no longer responds.
        /// </summary>
        public void hideGodHeadEquipIcon()
        {
            SetMode(false);
            Effect.GetComponent<Button>().onClick.RemoveAllListeners();
            if (_NewIcon != null)
                _NewIcon.gameObject.SetActive(false);
        }

        public void SetExtraData(object extaData)
        {

            _extraData = extaData;

        }


        /// <summary>
        /// 添加物品
        /// </summary>
        private void SetItemInfo(bool IsScene = false)
        {
            if (Icon != null)
            {
                // An icon id of "0" falls back to the item_1 sprite.
                if (_info.ItemVO.icon == "0")
                {
                    Icon.sprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
                }
                else {
                    Icon.sprite = Resources.Load("icon/" + _info.ItemVO.icon, typeof(Sprite)) as Sprite;
                }
               

                // Loaded again only to log the item id and icon name when no sprite exists at that
                // path.
                Sprite sprite = Resources.Load("icon/" + _info.ItemVO.icon, typeof(Sprite)) as Sprite;
                if (sprite == null)
                {
                    Debug.Log("_info.ItemVO.id=" + _info.ItemVO.itemId + ",_info.ItemVO.icon=" + _info.ItemVO.icon);
                }
            }
            if (Effect != null)
            {
                // Reset to the plain frame and remove any previous effect, so a quality of 0 or
                // anything outside 1 to 5 ends with the plain frame and no effect.
                Effect.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                if (Effect != null)
                {
                    Effect.DestoryEffect();
                }

                switch (_info.ItemVO.quality)
                {
                    case 1:
                        Effect.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                        break;
                    case 2:
                        Effect.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                        break;
                    case 3:
                        Effect.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                        // Qualities 3 to 5 also configure an animated effect on top of the frame;
                        // quality 5 uses its own texture, grid and scale.
                        Effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                        break;
                    case 4:
                        Effect.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                        Effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                        break;
                    case 5:
                        Effect.GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                        Effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(1f, 1f, 1f), 25, 14, true, false);
                        break;
                }
            }

            // Without a LvText, the count label shows the item's level instead.
            if (NumText != null && LvText == null)
            {
                NumText.text = string.Format("LV.{0}", _info.ItemVO.level);
            }

            if (NumText != null && LvText != null)
            {
                // Red when the item's level exceeds the player's level, green otherwise.
                NumText.color = _info.ItemVO.level > Singleton<UserModel>.Instance.Level ? new Color(0.9f, 0.08f, 0) : new Color(0.34f, 0.95f, 0.04f);

                // A count above one wins over the level, so num 3 shows ×3. A single type-2 item
                // shows its level in NumText and +level in LvText while the enhancement level is
                // between 1 and nMaxLev - 1: level 5 with nMaxLev 10 gives +5. At nMaxLev or
                // above, the diamond image is shown instead. Any other single item hides NumText.
                if (_info.num > 1)
                {
                    NumText.text = string.Format("×{0}", _info.num);
                }
                else if (_info.ItemVO.type == 2)
                {
                    NumText.text = string.Format("LV.{0}", _info.ItemVO.level);
                    if (_info.level > 0)
                    {
                        if (_info.level < ForgeController.Instance.nMaxLev)
                        {
                            LvText.gameObject.SetActive(true);
                            LvText.text = string.Format("+{0}", _info.level);
                        }
                        else {
                            DiamondImg.gameObject.SetActive(true);
                        }
                    }
                }
                else
                {
                    NumText.gameObject.SetActive(false);
                }

            }
        }


        private void ShowNewNIcon()
        {
            if (_NewIcon == null)
                return;
            // Returning here while the loop runs prevents a second chain of fades.
            if (isShow)
                return;
            isShow = true;

            _NewIcon.gameObject.SetActive(true);
            // Starts by fading out; HideIconFunc and ShowIconFunc then call each other on
            // completion.
            HideIconFunc();
        }

        private void HideNewNIcon()
        {
            if (_NewIcon == null)
                return;
            // Clearing the flag does not kill the running fade; when that fade completes, its
            // callback sees isShow false, snaps alpha to 1 and stops chaining.
            isShow = false;
            _NewIcon.gameObject.SetActive(false);
        }

        /// <summary>销毁当前动画 重新开始动画</summary>
        public void RestartNIcon()
        {
            if (isShow && _NewIcon != null)
            {
                // DOKill drops the running fade together with its OnComplete, so resetting isShow
                // lets ShowNewNIcon start a fresh loop.
                _NewIcon.DOKill();
                isShow = false;
                ShowNewNIcon();
            }
        }

        /// <summary>
        /// 显示
        /// </summary>
        private void ShowIconFunc()
        {
            if (isShow)
            {
                _NewIcon.DOFade(1f, 1f).OnComplete(HideIconFunc);
            }
            else
            {
                _NewIcon.DOFade(1f, 0f);
            }
        }

        /// <summary>
        /// 隐藏
        /// </summary>
        private void HideIconFunc()
        {
            if (isShow)
            {
                _NewIcon.DOFade(0f, 1f).OnComplete(ShowIconFunc);
            }
            else
            {
                _NewIcon.DOFade(1f, 0f);
            }
        }

        /// <summary>
        /// 设置模式
        /// </summary>
        private void SetMode(bool isNone)
        {
            // With isNone true, Icon and NumText are hidden and _NewIcon is shown. Either way
            // LvText and DiamondImg are hidden, so SetItemInfo turns them on again only when the
            // item needs them.
            if (Icon != null)
            {
                Icon.gameObject.SetActive(!isNone);
            }
            if (NumText != null)
            {
                NumText.gameObject.SetActive(!isNone);
            }
            if (LvText != null)
            {
                LvText.gameObject.SetActive(false);
            }
            if (DiamondImg != null)
            {
                DiamondImg.gameObject.SetActive(false);
            }
            if (_NewIcon != null)
            {
                _NewIcon.gameObject.SetActive(isNone);
            }

            if (Effect != null)
            {
                // The frame goes back to the plain sprite and any quality effect is removed.
                Effect.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                Effect.DestoryEffect();
            }
        }


    }
}

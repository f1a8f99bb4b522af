/*
 * Shows a login reward dialog. Init stores the reward and a callback, then ShowItem rebuilds
 * ItemListPanel with one GetItemIcon per nonzero gold, diamond and exp amount, followed by icons
 * parsed from the reward's item string. ShowItem also fills PriceText from ActivityController's
 * resign cost. Icons are made by CreateUi and cleared by RemoveAllChild, and the panel holds at
 * most ten of them, counting the currency icons. The OK button runs the stored callback and then
 * closes the dialog.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Galletor.Hunter.Controller.Activity;
using Galletor.Hunter.Controller.Warrior;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Config;
using Galletor.Hunter.Framework.Debuger;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Event;
using Galletor.Hunter.Framework.Http;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Notify;
using Galletor.Hunter.Framework.Res;
using Galletor.Hunter.Framework.Sound;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.VO.Common;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Dialog/LoginAddDialog")]
    public class LoginAddDialog : DialogBase
    {
        /// <summary>
        /// Six colours indexed by quality; the fifth is the halfway blend of red and yellow.
        /// </summary>
        public static Color[] QualityColor = new Color[]
        {
            Color.white,
            Color.green,
            Color.blue,
            Color.magenta,
            Color.Lerp(Color.red,Color.yellow,.5f),
            Color.red
        }; //装备颜色
        /// <summary>
        /// Shows the resign cost that ShowItem computes.
        /// </summary>
        public Text PriceText;

        public Button OKBtn;
        public Button CancelBtn;

        /// <summary>
        /// Parent for every reward icon; ShowItem empties it first, and its child count caps the
        /// item icons at ten.
        /// </summary>
        public GameObject ItemListPanel;

        /// <summary>
        /// The reward being shown; Init sets it before ShowItem reads it.
        /// </summary>
        private LoginAwardVO info;

        /// <summary>
        /// Rebuilt on each ShowItem call when the reward has an item string; entries keep the order
        /// they have in the string.
        /// </summary>
        private List<PackageInfoVO> ItemList;

        /// <summary>
        /// Run by CloseView before the dialog closes, and only when not null.
        /// </summary>
        private Action CallBack;

        //刷新显示
        public void Init(LoginAwardVO LoginInfo, Action callback)
        {
            // info and CallBack must be set before ShowItem, because ShowItem reads info.
            info = LoginInfo;
            CallBack = callback;
            ShowItem();
            // Clearing listeners first keeps repeated Init calls from stacking several CloseView
            // handlers, which would run the callback more than once.
            OKBtn.onClick.RemoveAllListeners();
            OKBtn.onClick.AddListener(this.CloseView);
        }

        private void ShowItem()
        {
            // Clearing first lets the dialog be re-initialised without leftover icons;
            // RemoveAllChild detaches children at once, so childCount is zero when the cap check
            // below runs.
            RemoveAllChild(ItemListPanel);
            // Zero amounts get no icon; gold, diamond and exp are added in that order, ahead of
            // any items.
            if (info.gold != 0)
            {
                var go = CreateUi("GUI/Dialog/GetItemIcon", ItemListPanel);
                go.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_gold_60x60", typeof(Sprite)) as Sprite;
                go.transform.Find("Text").GetComponent<Text>().text = string.Format("×{0}", info.gold);
            }
            if (info.diamond != 0)
            {
                var go = CreateUi("GUI/Dialog/GetItemIcon", ItemListPanel);
                go.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_diamond_60x60", typeof(Sprite)) as Sprite;
                go.transform.Find("Text").GetComponent<Text>().text = string.Format("×{0}", info.diamond);
            }
            if (info.exp != 0)
            {
                var go = CreateUi("GUI/Dialog/GetItemIcon", ItemListPanel);
                go.transform.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load("icon/common/icon_EXP_60x60", typeof(Sprite)) as Sprite;
                go.transform.Find("Text").GetComponent<Text>().text = string.Format("×{0}", info.exp);
            }
            Debug.Log("ActivityController.Instance.resignDiamond=" + ActivityController.Instance.resignDiamond + ",ActivityController.Instance.resignNum=" + ActivityController.Instance.resignNum);
            var totalValue = 0;
            print("有没有进行计算");
            // The cost is resignDiamond times one more than resignNum; for example, resignDiamond
            // 20 and resignNum 2 give 60.
            totalValue = ActivityController.Instance.resignDiamond * (ActivityController.Instance.resignNum + 1);

            print("有没有更新显示呢");

            PriceText.GetComponent<Text>().text = string.Format("{0}",totalValue);
            if (info.item != string.Empty)
            {
                ItemList = new List<PackageInfoVO>();

                // The item string holds ';'-separated entries of id_num with an optional _level,
                // so "1001_3;2005_1_4" yields item 1001 ×3 and item 2005 ×1 at level 4; empty
                // pieces are dropped, int.Parse throws on non-numeric parts, and an entry with
                // fewer than two parts throws on itemPart[1].
                var item = info.item.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < item.Length; i++)
                {
                    var itemPart = item[i].Split(new string[] { "_" }, StringSplitOptions.RemoveEmptyEntries);
                    var pkInfo = new PackageInfoVO();
                    pkInfo.itemId = int.Parse(itemPart[0]);
                    pkInfo.num = int.Parse(itemPart[1]);
                    // Level is set only when a third part exists; otherwise it keeps
                    // PackageInfoVO's default.
                    if (itemPart.Length > 2)
                    {
                        pkInfo.level = int.Parse(itemPart[2]);
                    }
                    ItemList.Add(pkInfo);
                }
                for (int i = 0; i < ItemList.Count; i++)
                {
                    // The cap counts every child, so currency icons take item slots: with gold,
                    // diamond and exp all shown, seven item icons fit.
                    if (this.ItemListPanel.transform.childCount >= 10)
                        break;
                    var go = CreateUi("GUI/Dialog/GetItemIcon", ItemListPanel);
                    var icon = go.transform.Find("Image").GetComponent<Image>();
                    // An icon value of "0" falls back to the item_1 sprite; any other value names
                    // a sprite under icon/.
                    if (ItemList[i].ItemVO.icon == "0")
                    {
                        icon.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
                    }
                    else
                    {
                        icon.overrideSprite = Resources.Load("icon/" + ItemList[i].ItemVO.icon, typeof(Sprite)) as Sprite;
                    }
                    go.transform.Find("Text").GetComponent<Text>().text = string.Format("X{0}", ItemList[i].num);
                    go.transform.Find("name").GetComponent<Text>().text = ItemList[i].ItemVO.name;
                    UIUVEffectItem uieffect = go.GetComponent<UIUVEffectItem>();
                    // The frame is first set to the icon/0 sprite and any UV effect is cleared, so
                    // a quality outside 1 to 5 keeps that frame and gets no effect.
                    go.GetComponent<Image>().overrideSprite = Resources.Load("icon/" + 0, typeof(Sprite)) as Sprite;
                    if (uieffect != null)
                        uieffect.DestoryEffect();

                    // Quality picks the frame: 1 green, 2 blue, 3 purple, 4 yellow, 5 red;
                    // qualities 3 to 5 also configure the UV effect with their own texture when
                    // the icon has that component.
                    switch (ItemList[i].ItemVO.quality)
                    {
                        case 1:
                            go.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                            break;
                        case 2:
                            go.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                            break;
                        case 3:
                            go.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                            if (uieffect != null) uieffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(.77f, .77f, .77f), 16, 14, true, false);
                            break;
                        case 4:
                            go.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                            if (uieffect != null) uieffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(.77f, .77f, .77f), 16, 14, true, false);
                            break;
                        case 5:
                            go.GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                            if (uieffect != null) uieffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 4, 4, new Vector3(.77f, .77f, .77f), 25, 14, true, false);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Bound to OKBtn by Init.
        /// </summary>
        void CloseView()
        {
            if (CallBack != null)
            {
                CallBack();
            }
            close();
        }
        #region Func

        /// <summary>
        /// Loads the prefab from Resources, instantiates it and attaches it to parent when one is
        /// given. It then resets local scale, position and rotation, and zeroes sizeDelta so the
        /// RectTransform's size follows its anchors. The prefab needs a RectTransform; otherwise
        /// GetComponent returns null and the sizeDelta line throws.
        /// </summary>
        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            var asset = Resources.Load(prefabPath);
            var go = Instantiate(asset) as GameObject;
            if (parent != null)
            {
                go.transform.SetParent(parent.transform);
            }
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.transform.localEulerAngles = Vector3.zero;
            go.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            return go;
        }
        /// <summary>
        /// 删除所有子物体
        /// </summary>
        public void RemoveAllChild(GameObject parentGameObject)
        {
            // Each child is detached before Destroy because Destroy only takes effect at the end
            // of the frame; without SetParent(null), childCount would never drop and the loop
            // would not end.
            while (parentGameObject.transform.childCount > 0)
            {
                var child = parentGameObject.transform.GetChild(0);
                child.SetParent(null);
                Destroy(child.gameObject);
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // Sets the localized title and tip texts, then loads the localized label sprites for
            // the OK and cancel buttons.
            CachedTransform.Find("ItemTips/TopName/name").GetComponent<Text>().text = LanguageSystem.Instance.getText("dialog", "loginAddTitle");
            CachedTransform.Find("ItemTips/backGround/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("dialog", "loginAddTips");
            CachedTransform.Find("ItemTips/BattlePrice/TipsText").GetComponent<Text>().text = LanguageSystem.Instance.getText("dialog", "loginAddTips2");
            string path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-queren-red");
            CachedTransform.Find("ItemTips/btns/useItem/ok_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-guanbi-blue");
            CachedTransform.Find("ItemTips/btns/useItem/cancel_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
        #endregion

    }
}

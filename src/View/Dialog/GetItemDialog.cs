/*
 * Shows a reward popup. It fills ItemListPanel with icons for gold, diamond and exp amounts and
 * for item entries, read from LitJson award data or from a semicolon list of item ids. Each Init
 * variant sets the header and hint texts, builds the icons through ShowItem or ShowVipItems, and
 * binds the OK button to CloseView. Icons are created by CreateUi and cleared by RemoveAllChild.
 * Item icons stop being added once the panel holds ten children. On OK the stored callback runs,
 * each icon goes to TopMsgController.ShowItemMove, and the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller;
using Galletor.Hunter.Controller.NewHand;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Util;

namespace Galletor.Hunter.View.Dialog
{
    [RequirePrefab("GUI/Dialog/GetItemDialog")]
	public class GetItemDialog : DialogBase
    {
        /// <summary>
        /// Label colours indexed directly by item quality: index 0 is white, and qualities 1 to 5
        /// map to green, blue, magenta, a blend and red. The blend is halfway between Unity's red
        /// (1,0,0) and yellow (1,0.92,0.016), which is about (1,0.46,0.008).
        /// </summary>
        public static Color[] QualityColor =
        {
            Color.white,
            Color.green,
            Color.blue,
            Color.magenta,
            Color.Lerp(Color.red, Color.yellow, 0.5f),
            Color.red
        };
        public Text HitText;
        public Text TopNameText;
        public Button OKBtn;
        public GameObject ItemListPanel;

        /// <summary>
        /// Activated only by Init or InitGetItem, from their ISdouble argument; other paths leave
        /// its state as it was.
        /// </summary>
        public Text doubleaward;

        /// <summary>
        /// Last currency amounts read by ShowItem. Each is overwritten only when its key is
        /// present, so an absent key keeps an earlier award's value.
        /// </summary>
        private int gold;
        private int diamond;
        private int exp;

        /// <summary>
        /// Items parsed by the latest ShowItem call; ShowVipItems works on the list passed to it
        /// and leaves this field alone.
        /// </summary>
        private List<PackageInfoVO> ItemList;
        /// <summary>
        /// Replaces the OK button's label image with the sprite at the path ResourceManager.GetPath
        /// builds.
        /// </summary>
        protected override void Awake()
        {
            String path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-queren-red");
            CachedTransform.Find("ItemTips/btns/useItem/ok_btn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

        /// <summary>
        /// Runs first in CloseView; set only by Init and InitGetItem.
        /// </summary>
        private System.Action CallBack;

        /// <summary>
        /// Award is an object whose gold, diamond, exp and items keys are each optional.
        /// RemoveAllListeners before AddListener keeps repeated calls from stacking several
        /// CloseView handlers on the button.
        /// </summary>
        public void Init(JsonData Award,string TopTextString, string ShowText, System.Action callback, bool ISdouble=false)
        {
            CallBack = callback;
            HitText.text = ShowText;
            TopNameText.text = TopTextString;
            ShowItem( Award);
            this.doubleaward.gameObject.SetActive(ISdouble);
            OKBtn.onClick.RemoveAllListeners();
            OKBtn.onClick.AddListener(CloseView);
        }
        /// <summary>
        /// Like Init, but sets neither CallBack nor the double-award marker, so both keep whatever
        /// an earlier call left.
        /// </summary>
        public void InitVipSceneItem(JsonData Award,string TopTextString, string ShowText)
        {
            HitText.text = ShowText;
            TopNameText.text = TopTextString;
            ShowItem(Award);
            OKBtn.onClick.RemoveAllListeners();
            OKBtn.onClick.AddListener(CloseView);
        }
        /// <summary>
        /// Turns a semicolon list of ids into one-count entries: "101;;205;" yields ids 101 and
        /// 205, and empty segments are skipped. A non-numeric segment makes int.Parse throw. The
        /// panel is not cleared here, so the ten-child cap counts icons already shown.
        /// </summary>
        public void ShowvipItem(string ItemString)
        {
            List<PackageInfoVO> ItemList =new List<PackageInfoVO>();
            string[] s = ItemString.Split(';');
            for (int i = 0; i < s.Length; i++)
            {
                if (string.IsNullOrEmpty(s[i]))
                    continue;
                PackageInfoVO Item =new PackageInfoVO();
                    Item.itemId = int.Parse(s[i]);
                    Item.num = 1;
                ItemList.Add(Item);
            }
            ShowVipItems(ItemList);
        }
        /// <summary>
        /// Here Items is itself the item array rather than an award object, and isGetItem makes
        /// ShowItem convert it directly.
        /// </summary>
        public void InitGetItem(JsonData Items, string TopTextString, string ShowText,
            System.Action callback, bool ISdouble = false)
        {
            CallBack = callback;
            HitText.text = ShowText;
            TopNameText.text = TopTextString;
            ShowItem(Items, true);
            this.doubleaward.gameObject.SetActive(ISdouble);
            OKBtn.onClick.RemoveAllListeners();
            OKBtn.onClick.AddListener(CloseView);
        }

        /// <summary>
        /// Clears the panel, then adds icons in this order: gold, diamond and exp (each only if
        /// present and above zero), then items. Currency icons count toward the ten-child cap, so
        /// with all three shown at most seven items follow.
        /// </summary>
        private void ShowItem(JsonData Award, bool isGetItem = false)
        {
            RemoveAllChild(ItemListPanel);
            if (Award["gold"] != null)
            {
                gold = (int)Award["gold"];
                if (gold > 0)
                {
                    GameObject go = CreateUi("GUI/Dialog/GetItemIcon", ItemListPanel);
                    go.transform.Find("Image").GetComponent<Image>().sprite =
                        Resources.Load("icon/common/icon_gold_60x60", typeof(Sprite)) as Sprite;
                    go.transform.Find("Text").GetComponent<Text>().text = string.Format("×{0}", gold);
                }
            }
            if (Award["diamond"] != null)
            {
                diamond = (int)Award["diamond"];
                if (diamond > 0)
                {
                    GameObject go = CreateUi("GUI/Dialog/GetItemIcon", ItemListPanel);
                    go.transform.Find("Image").GetComponent<Image>().sprite =
                        Resources.Load("icon/common/icon_diamond_60x60", typeof(Sprite)) as Sprite;
                    go.transform.Find("Text").GetComponent<Text>().text = string.Format("×{0}", diamond);
                }
            }
            if (Award["exp"] != null)
            {
                exp = (int)Award["exp"];
                if (exp > 0)
                {
                    GameObject go = CreateUi("GUI/Dialog/GetItemIcon", ItemListPanel);
                    go.transform.Find("Image").GetComponent<Image>().sprite =
                        Resources.Load("icon/common/icon_EXP_60x60", typeof(Sprite)) as Sprite;
                    go.transform.Find("Text").GetComponent<Text>().text = string.Format("×{0}", exp);
                }
            }
            if (Award["items"] != null || isGetItem)
            {
                if (!isGetItem)
                {
                    ItemList = Award["items"].GetType<PackageInfoVO[]>().ToList();
                }
                else
                {
                    ItemList = Award.GetType<PackageInfoVO[]>().ToList();
                }
                for (int i = 0; i < ItemList.Count; i++)
                {
                    if (ItemListPanel.transform.childCount >= 10)
                        break;
                    GameObject go = CreateUi("GUI/Dialog/GetItemIcon", ItemListPanel);
                    Image IconImage = go.transform.Find("Image").GetComponent<Image>();
                    // An icon id of "0" falls back to the item_1 sprite; any other id loads
                    // icon/<id>.
                    if (ItemList[i].ItemVO.icon == "0")
                    {
                        IconImage.sprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
                    }
                    else
                    {
                        IconImage.sprite = Resources.Load("icon/" + ItemList[i].ItemVO.icon, typeof(Sprite)) as Sprite;
                    }
                    go.transform.Find("name").GetComponent<Text>().text = ItemList[i].ItemVO.name;

                    UIUVEffectItem effect = go.GetComponent<UIUVEffectItem>();
                    // Sets the default frame first, which qualities 1 to 5 replace below; any
                    // other quality keeps icon/0. Any effect is cleared, and only qualities 3 to 5
                    // configure a new one.
                    go.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                    if (effect != null)
                    {
                        effect.DestoryEffect();
                    }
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
                            if (effect != null) effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(0.77F, 0.77F, 0.77F), 16, 14, true, false); break;
                        case 4:
                            go.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                            if (effect != null) effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(0.77F, 0.77F, 0.77F), 16, 14, true, false); break;
                        case 5:
                            go.GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                            if (effect != null) effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(0.58f, 0.58f, 0.58f), 25, 14, true, false); break;
                    }

                    // Level takes precedence over count. Level 3 shows "3级"; level 0 with num 5
                    // shows "×5"; level 0 with num 1 hides the label.
                    if (ItemList[i].level > 0)
                    {
                        go.transform.Find("Text").GetComponent<Text>().text = string.Format("{0}级", ItemList[i].level);
                    }
                    else if (ItemList[i].num > 1)
                        go.transform.Find("Text").GetComponent<Text>().text = string.Format("×{0}", ItemList[i].num);
                    else
                        go.transform.Find("Text").gameObject.SetActive(false);
                }
            }

        }
        /// <summary>
        /// 显示物品和道
        /// </summary>
        /// <param name="ItemList"></param>
        private void ShowVipItems( List<PackageInfoVO> ItemList)
        {
         
                // Same icon layout as ShowItem's item loop, except that the icon goes to
                // overrideSprite, no name is set and the label is tinted from QualityColor.
                for (int i = 0; i < ItemList.Count; i++)
                {
                    if (ItemListPanel.transform.childCount >= 10)
                        break;
                    GameObject go = CreateUi("GUI/Dialog/GetItemIcon", ItemListPanel);
                    Image IconImage = go.transform.Find("Image").GetComponent<Image>();
                    if (ItemList[i].ItemVO.icon == "0")
                    {
                      IconImage.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
                    }
                    else
                    {
                        IconImage.overrideSprite = Resources.Load("icon/" + ItemList[i].ItemVO.icon, typeof(Sprite)) as Sprite;
                    }

                    UIUVEffectItem effect = go.GetComponent<UIUVEffectItem>();
                    go.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
                    if (effect != null)
                    {
                        effect.DestoryEffect();
                    }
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
                            if (effect != null) effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(0.77F, 0.77F, 0.77F), 16, 14, true, false); break;
                        case 4:
                            go.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                            if (effect != null) effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(0.77F, 0.77F, 0.77F), 16, 14, true, false); break;
                        case 5:
                        go.GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                            if (effect != null) effect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(0.58f, 0.58f, 0.58f), 25, 14, true, false); break;
                    }
                go.transform.Find("Text").GetComponent<Text>().color= QualityColor[ItemList[i].ItemVO.quality];

                    if (ItemList[i].level > 0)
                    {
                        go.transform.Find("Text").GetComponent<Text>().text = string.Format("{0}级", ItemList[i].level);
                    }
                    else if (ItemList[i].num > 1)
                        go.transform.Find("Text").GetComponent<Text>().text = string.Format("×{0}", ItemList[i].num);
                    else
                        go.transform.Find("Text").gameObject.SetActive(false);
                }

        }
        /// <summary>
        /// Runs the callback first, then disables the GridLayoutGroup so it stops repositioning
        /// children while ShowItemMove moves them, then closes the dialog.
        /// </summary>
        private void CloseView()
        {
            if (CallBack != null)
            {
                CallBack();
            }
            ItemListPanel.GetComponent<GridLayoutGroup>().enabled = false;
            // Counting down keeps GetChild(i) valid even if ShowItemMove takes the child out of
            // the panel.
            for (int i = ItemListPanel.transform.childCount - 1; i >= 0; i--)
            {
                Singleton<TopMsgController>.Instance.ShowItemMove(ItemListPanel.transform.GetChild(i).gameObject, new Vector3(60, -400, 0), 0.5f, 0.3f);
            }
            close();
            // Only when the user's NewHand value is 20 or 21 is NewHandsController.ClickBG called,
            // with an empty string.
            if (Singleton<UserModel>.Instance.NewHand == 20 || Singleton<UserModel>.Instance.NewHand == 21)
            {
                NewHandsController.Instance.ClickBG(string.Empty);
            }
        }
        /// <summary>
        /// SetParent keeps the world position by default, so local scale, position and rotation are
        /// reset afterwards. A zero sizeDelta leaves the size to the panel's GridLayoutGroup.
        /// </summary>
        public GameObject CreateUi(string prefabPath, GameObject parent)
        {
            UnityEngine.Object prefab = UnityEngine.Resources.Load(prefabPath);
            GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
            if (parent != null)
            {
                go.transform.SetParent(parent.transform);
            }
            go.transform.localScale = UnityEngine.Vector3.one;
            go.transform.localPosition = UnityEngine.Vector3.zero;
            go.transform.localEulerAngles = UnityEngine.Vector3.zero;
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            return go;
        }
        /// <summary>
        /// Each child is detached before Destroy, because Destroy takes effect only at the end of
        /// the frame. Otherwise childCount would never drop, the loop would not end, and dying
        /// icons would count toward the cap.
        /// </summary>
        public void RemoveAllChild(GameObject parentGameObject)
        {
            while (parentGameObject.transform.childCount > 0)
            {
                Transform current = parentGameObject.transform.GetChild(0);
                current.SetParent(null);
                UnityEngine.Object.Destroy(current.gameObject);
            }
        }
    }
}

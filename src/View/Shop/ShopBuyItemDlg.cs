/*
 * Shows a purchase dialog for one shop entry and sends the buy request. Init looks up the item and
 * shop records by id. It then draws the icon, name, unit price and stack limit, wires the buttons,
 * and writes the starting count into the input field. The quantity lives in _buyNum; only the plus
 * and minus buttons and the input-field listener change it, and the listener also recomputes the
 * total shown. BuyBtnClick checks the total against the player's diamonds, posts type, id and
 * count to the server, applies the returned package change, runs the caller's callback and closes
 * the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.Controller.Recharge;
using Galletor.Hunter.Controller.Shop;
using System;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Controller.Attribute;
using Galletor.Hunter.Controller.TopMsg;

namespace Galletor.Hunter.View.Shop
{
    /// <summary>
    /// Shop item buy dialog.
    /// </summary>
    /// 
    [RequirePrefab("GUI/Shop/ShopBuyItemView")]
    public class ShopBuyItemDlg : DialogBase
    {
        public GameObject ItemIcon;
        public Text ItemNameText;
        public Text ItemPriceText;
        public Text ItemMaxNumText;
        public InputField IFNum;
        public Button ReduceBtn;
        public Button AddBtn;
        public Text ItemBuyPriceText;
        public Button BuyBtn;
        /// <summary>
        /// Static item record found by the shop entry's item_id. It supplies the icon, quality and
        /// name, and max_lapnum, a string that is parsed as an integer wherever the count limit is
        /// checked.
        /// </summary>
        ItemVO _itemInfo;
        ShopItemVo _shopItem;
        /// <summary>
        /// Quantity to buy. The buttons keep it between 0 and the parsed max_lapnum, while the
        /// input listener caps it only from above.
        /// </summary>
        int _buyNum;
        ShopController.ShopType _type;
        /// <summary>
        /// Supplied by the caller and run after a successful purchase, before the reward dialog is
        /// shown. ShopItemDetail passes one that reloads the normal shop.
        /// </summary>
        System.Action _callback;

        public ShopBuyItemDlg()
            : base()
        {
        }
		/// <summary>
		/// Init the specified Item and defaultValue.
		/// </summary>
		/// <param name="Item">Item.</param>
		/// <param name="defaultValue">Default value.</param>
		/// <param name="callback">Callback.</param>
        public void Init(ShopController.ShopType type,ShopItemVo Item, int defaultValue, Action callback)
        {
            _callback = callback;
            _type = type;
            // Both records must be loaded before SetItemInfo runs, because it reads icon, quality,
            // name, price, discount and max_lapnum from them.
            _itemInfo = (Singleton<StaticHttpData>.Instance.GetItem(Item.item_id));
            Debug.Log("kkkkkk");
            _shopItem = Singleton<StaticHttpData>.Instance.GetShopItem(Item.id);
            SetItemInfo();
            // Listeners are installed before the default count is written. This way the field's
            // change listener is already present when its text is set, and _buyNum and the total
            // can be derived from it.
            SetPriceBtn();
            IFNum.text = defaultValue.ToString();
        }
        void SetItemInfo()
        {
            Image icon = ItemIcon.transform.Find("Image").GetComponent<Image>();
            // An icon id of "0" falls back to the item_1 sprite; any other id is loaded from the
            // icon folder by name.
            if (_itemInfo.icon == "0")
                icon.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            else
                icon.overrideSprite = Resources.Load("icon/" + _itemInfo.icon, typeof(Sprite)) as Sprite;
            icon.SetNativeSize();
            UIUVEffectItem ItemIconEffect = ItemIcon.GetComponent<UIUVEffectItem>();
            // The frame is reset to the plain sprite and any earlier effect is destroyed first. As
            // a result, a quality outside 1 to 5 keeps the plain frame, and no effect is carried
            // over from a previous item.
            ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
            if (ItemIconEffect!=null)
            {
                ItemIconEffect.DestoryEffect();
            }
            switch (_itemInfo.quality)
            {
                case 1://绿蓝紫橙红
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    // Qualities 3 to 5 also configure an animated UV effect on the icon; qualities
                    // 1 and 2 only swap the frame.
                    ItemIconEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true);
                    break;
                case 4:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                    ItemIconEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true);
                    break;
                case 5:
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                    ItemIconEffect.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(1f, 1f, 1f), 25, 14, true);
                    break;
            }
            ItemNameText.text = _itemInfo.name;
            // The unit price is the list price times discount/10, rounded up; a discount of 0
            // means full price. Example: price 30, discount 8 gives ceil(24.0) = 24.
            if (_shopItem.discount != 0)
                ItemPriceText.text = ((int)Math.Ceiling(_shopItem.price * _shopItem.discount * 0.1)).ToString();
            else
                ItemPriceText.text = _shopItem.price.ToString();
            ItemMaxNumText.text = _itemInfo.max_lapnum;
        }
        /// <summary>
        /// Sets the price button.
        /// </summary>
        void SetPriceBtn()
        {
            // A new change event replaces the field's old one, leaving RefreshAllPrice as its only
            // listener. The plus and minus buttons are likewise cleared before their handlers are
            // added.
            InputField.OnChangeEvent e = new InputField.OnChangeEvent();
            e.AddListener(RefreshAllPrice);
            IFNum.onValueChange = e;
            ReduceBtn.onClick.RemoveAllListeners();
            ReduceBtn.onClick.AddListener(ReduceBtnClick);
            AddBtn.onClick.RemoveAllListeners();
            AddBtn.onClick.AddListener(AddBtnClick);
            BuyBtn.onClick.AddListener(BuyBtnClick);
        }
        void AddBtnClick()
        {
            // Plus stops at the parsed stack limit, so the count never goes above it through this
            // button.
            if (_buyNum >= int.Parse(_itemInfo.max_lapnum))
                return;
            _buyNum++;
            IFNum.text = _buyNum.ToString();
        }
        void ReduceBtnClick()
        {
            // Minus stops at 0.
            if (_buyNum <= 0)
                return;
            _buyNum--;
            IFNum.text = _buyNum.ToString();
        }
        //刷新价格
        void RefreshAllPrice(string value)
        {
            // Text above the stack limit is replaced by the limit and _buyNum is set to it; this
            // branch returns before ItemBuyPriceText is updated. Empty text counts as 0, and any
            // other text is expected to parse as an integer.
            if (!string.IsNullOrEmpty(value) && int.Parse(value) > int.Parse(_itemInfo.max_lapnum))
            {
                IFNum.text = _itemInfo.max_lapnum;
                _buyNum = int.Parse(_itemInfo.max_lapnum);
                return;
            }
            else if (string.IsNullOrEmpty(value))
                _buyNum = 0;
            else
                _buyNum = int.Parse(value);
            int curPrice;
            // The total shown is the rounded-up discounted unit price times the count. Example:
            // count 2, price 30, discount 8 gives 2 × 24 = 48.
            if (_shopItem.discount != 0)
                curPrice = _buyNum * ((int)Math.Ceiling(_shopItem.price * _shopItem.discount * 0.1));
            else
                curPrice = _buyNum * _shopItem.price;
            ItemBuyPriceText.text = curPrice.ToString();
        }
        void BuyBtnClick()
        {
            // A zero count sends nothing.
            if (_buyNum == 0)
                return;
            int totlePrice;
            // The charged total applies the discount to the whole amount and rounds up once.
            // Example: count 2, price 30, discount 8 gives ceil(48.0) = 48.
            if (_shopItem.discount != 0)
                totlePrice = (int)Math.Ceiling(_buyNum * _shopItem.price * _shopItem.discount * 0.1);
            else
                totlePrice = _buyNum * _shopItem.price;
            // When the total exceeds the diamond balance, the no-diamond dialog is opened with the
            // recharge and close actions and this dialog is closed. No request is made in that
            // case.
            if (totlePrice > Singleton<UserModel>.Instance.Diamond)
            {
                DialogSystem.Instance.ShowNoDiamondDialog(Singleton<LanguageSystem>.Instance.getText("common", "no diamond"),
                    RechargeController.Instance.Init,
                    close);
                close();
                return;
            }
            WWWForm form = new WWWForm();
            form.AddField("type", (int)_type);
            form.AddField("id", _shopItem.id);
            form.AddField("count", _buyNum);
            Debug.Log("_type=" + (int)_type + ",id=" + _shopItem.id.ToString() + ",_buyNum=" + _buyNum.ToString());
            // On response, any packageChange is applied to the package model before the artifact
            // view is refreshed. The award data then feeds the reward dialog and, through that
            // dialog's action, the top slide message.
            HTTP.JsonAct("?act=Mall.doBuyGoodsById", form, ret =>
            {
                if (ret.data["packageChange"] != null)
                {
                    PackageChangeVO packChange = ret.data["packageChange"].GetType<PackageChangeVO>();
                    Singleton<PackageModel>.Instance.ModifyPackage(packChange);
                    ArtifactController.Instance.View.UpdateArtifact();
                }
                if (_callback != null)
                    _callback();
                DialogSystem.Instance.ShowGetItemDialog(ret.data["award"], Singleton<LanguageSystem>.Instance.getText("dialog", "buy success"), Singleton<LanguageSystem>.Instance.getText("common", "get item"),
                    () =>
                    {
                        Singleton<TopMsgController>.Instance.ShowSlide(ret.data["award"]);
                    });
                close();
            });
        }
        protected override void Awake()
        {
            base.Awake();
            isClickMaskClose = true;
            // Both fields read "0" until Init writes the starting count.
            IFNum.text = ItemBuyPriceText.text = "0";
            // Static labels are filled from the "attribute" language table.
            CachedTransform.Find("TopName/name").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("attribute", "attri buy name");
            CachedTransform.Find("TopInfo/ItemPriceText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("attribute", "item price");
            CachedTransform.Find("TopInfo/ItemNumText").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("attribute", "item max num");
            CachedTransform.Find("MiddleInfo/BuyNumGO/BuyNumName").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("attribute", "buy num");
            CachedTransform.Find("MiddleInfo/PriceGo/PriceName").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("attribute", "buy price");

            // Caption images for the recharge and buy buttons are loaded from paths built by
            // ResourceManager.GetPath.
            string path = ResourceManager.GetPath(false, true, "Attribute/buyItemDialog/zi-chongzhi");
            CachedTransform.Find("MiddleInfo/RechargeBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            //goumai
            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-goumai");
            CachedTransform.Find("MiddleInfo/BuyBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }
    }
}

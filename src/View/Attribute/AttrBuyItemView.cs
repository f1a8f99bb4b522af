/*
 * Shows a purchase dialog for one item bought with diamonds, plus shortcuts to other ways of
 * getting it. Init looks up the item's config and its auto-buy shop entry by ID. It then fills in
 * the icon, quality frame, name, unit price and max stack, wires the buttons, and writes the
 * default quantity into the input field last. Every quantity change, typed or from the plus and
 * minus buttons, goes through the input field's change listener, which clamps the value, stores it
 * in _buyNum and recomputes the total. Buying posts the goods ID and quantity to the server,
 * applies the returned package change and runs the caller's callback.
 */
using System;

using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Config;

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Communication;
using Galletor.Hunter.Common;
using Galletor.Hunter.Model;
using Galletor.Hunter.Model.Package;
using Galletor.Hunter.Util;
using Galletor.Hunter.Model.Battle;
using Galletor.Hunter.Config.Vo;
using Galletor.Hunter.Framework.Language;
using SimpleFramework;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Config.Vo.Activity;
using Galletor.Hunter.Util.Timer;
using Galletor.Hunter.Controller.Forge;
using Galletor.Hunter.View.Dialog;
using Galletor.Hunter.View.Package;
using Galletor.Hunter.Controller.Smelt;
using Galletor.Hunter.Controller.Adventure;
using Galletor.Hunter.Controller.Recharge;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Controller.Attribute;


namespace Galletor.Hunter.View.Attribute
{
    [RequirePrefab("GUI/Attribute/AttriBuyItemView")]
    public class AttrBuyItemView :DialogBase
    {
        public GameObject ItemIcon;
        public Text ItemNameText;
        public Text ItemPriceText;
        public Text ItemMaxNumText;
        public InputField IFNum;
        public Button ReduceBtn;
        public Button AddBtn;
        public Text ItemBuyPriceText;
        public Button RechargeBtn;
        public Button BuyBtn;
        public GameObject WayGrid;



        /// <summary>
        /// Item config and the matching auto-buy shop entry, both looked up in Init; the shop
        /// entry's price and id feed the total and the purchase request.
        /// </summary>
        private ItemVO _itemInfo;
        private ShopItemVo _shopItem;
        /// <summary>
        /// Current quantity, mirrored from the input field; the plus and minus handlers change it
        /// and write it back to the field, which re-runs RefreshAllPrice.
        /// </summary>
        private int _buyNum;

        /// <summary>
        /// Optional action run after a purchase whose server response carries a package change.
        /// </summary>
        private Action _callback;

        public AttrBuyItemView()
        {

        }

        /// <summary>
        /// Must be called once the dialog exists; every setup method below reads _itemInfo and
        /// _shopItem, so both lookups come first.
        /// </summary>
        public void Init(int ItemId,int defaultValue,Action callback)
        {
            _callback = callback;
            _itemInfo = StaticHttpData.Instance.GetItem(ItemId);
            _shopItem = StaticHttpData.Instance.GetAutoBuyItemByItemId(ItemId);
            SetItemInfo();
            SetPriceBtn();
            SetOtherWayBtn();
            // Written last so the change listener attached in SetPriceBtn fires and derives
            // _buyNum and the total from defaultValue, e.g. 5 at a price of 20 shows 100.
            IFNum.text = defaultValue.ToString();
        }

        #region 设置界面
        private void SetItemInfo()
        {
            // The item picture sits on the child named Image; the Image on ItemIcon itself serves
            // as the quality frame.
            Image _imge = ItemIcon.transform.Find("Image").GetComponent<Image>();


            // An icon value of "0" falls back to the icon/item_1 sprite.
            if (_itemInfo.icon == "0")
            {
                _imge.overrideSprite = Resources.Load("icon/item_1", typeof(Sprite)) as Sprite;
            }
            else
            {
                _imge.overrideSprite = Resources.Load("icon/" + _itemInfo.icon, typeof(Sprite)) as Sprite;
            }
           
            _imge.SetNativeSize();
            UIUVEffectItem _item = ItemIcon.GetComponent<UIUVEffectItem>();

            // The frame is reset to icon/0 and any earlier UV effect is destroyed before the
            // quality switch, so a quality outside 1 to 5 keeps the plain frame and no effect
            // carries over from a previous item.
            ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/0", typeof(Sprite)) as Sprite;
            if(_item != null)
            {
                _item.DestoryEffect();
            }
            // Quality 1 and 2 only swap the frame sprite; 3, 4 and 5 also configure the UV effect
            // component with a texture, grid size and scale.
            switch (_itemInfo.quality)
            {
                case 1://绿
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Green", typeof(Sprite)) as Sprite;
                    break;
                case 2: //蓝
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Blue", typeof(Sprite)) as Sprite;
                    break;
                case 3: //紫

                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Purple", typeof(Sprite)) as Sprite;
                    _item.SetConfig(Resources.Load<Texture2D>("VFX/Textures/zsfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case 4://金

                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Yellow", typeof(Sprite)) as Sprite;
                     _item.SetConfig(Resources.Load<Texture2D>("VFX/Textures/csfix"), 4, 4, new Vector3(1.2f, 1.2f, 1.2f), 16, 14, true, false);
                    break;
                case 5://红
                    ItemIcon.GetComponent<Image>().overrideSprite = Resources.Load("icon/Red", typeof(Sprite)) as Sprite;
                    _item.SetConfig(Resources.Load<Texture2D>("VFX/Textures/equipcsf"), 5, 5, new Vector3(1f, 1f, 1f), 25, 14, true, false);
                    break;
            }

            ItemNameText.text = _itemInfo.name;

            ItemPriceText.text = _shopItem.price.ToString();
            
            // max_lapnum is a string; the handlers below parse it each time they need the quantity
            // ceiling.
            ItemMaxNumText.text = _itemInfo.max_lapnum;  
        }
        #endregion

        private void SetPriceBtn()
        {
            // Assigning a fresh event object replaces any listener from an earlier Init, so
            // RefreshAllPrice is registered only once.
            UnityEngine.UI.InputField.OnChangeEvent _onEvent = new UnityEngine.UI.InputField.OnChangeEvent();
            _onEvent.AddListener(RefreshAllPrice);
            IFNum.onValueChange = _onEvent;
            ReduceBtn.onClick.RemoveAllListeners();
            ReduceBtn.onClick.AddListener(ReduceBtnClick);
            AddBtn.onClick.RemoveAllListeners();
            AddBtn.onClick.AddListener(AddBtnClick);
            BuyBtn.onClick.AddListener(BuyBtnClick);
            RechargeBtn.onClick.RemoveAllListeners();
            // Opening the recharge screen also closes this dialog.
            RechargeBtn.onClick.AddListener(()=> 
            {
                RechargeController.Instance.Init();
                close();
            }
                );
        }

        private void AddBtnClick()
        {
            // The plus button stops at the max stack; writing the text re-runs RefreshAllPrice,
            // which recomputes the total.
            if (_buyNum >= int.Parse(_itemInfo.max_lapnum))
            {
                return;
            }
            _buyNum++;
            IFNum.text = _buyNum.ToString();
        }

        private void ReduceBtnClick()
        {
            // The minus button stops at 0, and its text write likewise refreshes the total.
            if (_buyNum <= 0)
            {
                return;
            }
            _buyNum--;
            IFNum.text = _buyNum.ToString();
        }

        private void RefreshAllPrice(string value)
        {
            // A typed value above the max is replaced by the max, and that write fires this
            // listener again to set the total. E.g. with max 99, typing 150 makes the text 99, and
            // the second call shows 99 times the price.
            if (!string.IsNullOrEmpty(value) && int.Parse(value) > int.Parse(_itemInfo.max_lapnum))
            {
                IFNum.text = _itemInfo.max_lapnum;
                _buyNum = int.Parse(_itemInfo.max_lapnum);
                return;
            }

            // An empty field counts as quantity 0, so the total shows 0.
            if(string.IsNullOrEmpty(value))
            {
                _buyNum = 0;
            }
            else
            {
                _buyNum = int.Parse(value);
            }
            
            // Total cost, e.g. 3 items at 20 diamonds give 60; BuyBtnClick recomputes the same
            // product for its balance check.
            int _allPrice = _buyNum * _shopItem.price;
            ItemBuyPriceText.text = _allPrice.ToString();
        }

        private void SetOtherWayBtn()
        {
            // Each way button opens its screen and then closes this dialog; the first one opens
            // smelting.
            WayGrid.transform.Find("WayDetail1/Button").GetComponent<Button>().onClick.AddListener(()=> 
                {
                    SmeltController.Instance.Show();
                    close();
                }
                );
           WayGrid.transform.Find("WayDetail2/Button").GetComponent<Button>().onClick.AddListener(()=> 
               {
                    // The second way leads to the world boss and is gated by its unlock level;
                    // below that level a lock notice is shown and the dialog still closes.
                    UnlockSystemVO _uno = StaticHttpData.Instance.GetUnlockSystem(ModuleEnum.WorldBoss);
                    if (UserModel.Instance.Level < _uno.unlock_lv)
                    {
                        DialogSystem.Instance.ShowConfirmDialog(   
                        LanguageSystem.Instance.getReplaceTxt("common", "lock system tips", _uno.system, _uno.unlock_lv)
                            , null, null);
                        close();
                        return;
                    }
                    AdventureController.Instance.Show(ModuleEnum.WorldBoss);
                    close();
                });

           WayGrid.transform.Find("WayDetail3/Button").GetComponent<Button>().onClick.AddListener(()=> 
               {
                   // The third way opens the treasure tab of the normal shop.
                   ShopController.Instance.InitShop(ShopController.ShopType.Shop, ShopController.SubNormalShopType.Treasure);
                   close();
               });
        }

        private void BuyBtnClick()
        {
            // A quantity of zero sends no request.
            if(_buyNum == 0)
            {
                return;
            }

            int _maxPrice = _buyNum * _shopItem.price;

            // With too few diamonds a notice is shown and no request is made.
            if (_maxPrice > UserModel.Instance.Diamond)
            {
                //钻石不足
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("common", "no diamond"), null, null);
                return;
            }

            WWWForm _form = new WWWForm();
            _form.AddField("goodsId", _shopItem.id);
            _form.AddField("num", _buyNum);

            // The response handler applies the package change, refreshes the artifact view and
            // runs the callback only when packageChange is present; the dialog closes in both
            // cases.
            HTTP.JsonAct("?act=Mall.directBuyItem", _form, (GameResponse ret) =>
                {
                    if (ret.data["packageChange"] != null)
                    {
                        PackageChangeVO _tempVo = ret.data["packageChange"].GetType<PackageChangeVO>();
                        PackageModel.Instance.ModifyPackage(_tempVo);
                        ArtifactController.Instance.View.UpdateArtifact(false);

                        if(_callback != null)
                        {
                            _callback();
                        }
                    }
                    //成功购买回调
                    close();
                }, true, false);

        }


        protected override void Awake()
        {
            base.Awake();
            // Turns on DialogBase's mask-click close flag.
            isClickMaskClose = true;

            // Quantity and total start at 0 until Init writes the default quantity.
            IFNum.text = ItemBuyPriceText.text = "0";

            //标题
            CachedTransform.Find("TopName/name").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "attri buy name");
            CachedTransform.Find("TopInfo/ItemPriceText").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "item price");
            CachedTransform.Find("TopInfo/ItemNumText").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "item max num");
            CachedTransform.Find("MiddleInfo/BuyNumGO/BuyNumName").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "buy num");
             CachedTransform.Find("MiddleInfo/PriceGo/PriceName").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "buy price");
            CachedTransform.Find("BottomInfo/wayTopName").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "other way name");
             WayGrid.transform.Find("WayDetail1/Text").GetComponent<Text>().text =  LanguageSystem.Instance.getText("attribute", "way1");
             WayGrid.transform.Find("WayDetail2/Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("attribute", "way2");
             WayGrid.transform.Find("WayDetail3/Text").GetComponent<Text>().text =  LanguageSystem.Instance.getText("attribute", "way3");

             // Button captions are sprites resolved through ResourceManager.GetPath before
             // loading.
             string _path = ResourceManager.GetPath(false, true, "Attribute/buyItemDialog/zi-chongzhi");
             CachedTransform.Find("MiddleInfo/RechargeBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(_path);
             _path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-goumai");
             CachedTransform.Find("MiddleInfo/BuyBtn/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(_path);
             _path = ResourceManager.GetPath(false, true, "Attribute/buyItemDialog/zi-qianwang");
             // Indices 1 to 3 match WayDetail1 to WayDetail3, and all three get the same go-to
             // caption sprite.
             for (int i = 1; i < 4; i++)
             {
                 CachedTransform.Find(string.Format("BottomInfo/WayGrid/WayDetail{0}/Button/Image",i)).GetComponent<Image>().sprite = Resources.Load<Sprite>(_path);
             }

        }

       
    }
}

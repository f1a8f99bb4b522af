/*
 * Drives the shop screen through a singleton that either shows one of six tabbed sub-panels of the
 * normal shop or builds an exchange shop whose goods come from the server. InitShop is the entry
 * point: it shows and initialises the view, sets the HUD, then routes to ShowNormalShop or
 * CreateExcShop depending on the shop type. Exchange shops are loaded with Mall.doGetMall and
 * reloaded with Mall.doRefresh, and both replies feed CreateExcItem. BuyExcItem checks the
 * matching currency before posting Mall.doBuyGoodsById. All of these steps share _type, so the
 * server requests, the item filter and the top-bar currency display follow whichever type was set
 * last.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Controller.HUD;
using Galletor.Hunter.Controller.Log;
using Galletor.Hunter.Controller.Smelt;
using Galletor.Hunter.Controller.Techs;
using Galletor.Hunter.Controller.Test;
using Galletor.Hunter.Controller.Tower;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.SceneManager;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Manager.GuideManager;
using Galletor.Hunter.Model.Item;
using Galletor.Hunter.Model.Techs;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Util;
using Galletor.Hunter.View.Arena;
using Galletor.Hunter.View.HUD;
using Galletor.Hunter.View.ResultDisplay;
using Galletor.Hunter.View.Shop;
using LitJson;

namespace Galletor.Hunter.Controller.Shop {
    public class ShopController : BasicSceneController<ShopView> {
        /// <summary>
        /// The integer values are posted as the "type" field of every mall request and compared
        /// with each item's type in CreateExcItem.
        /// </summary>
        public enum ShopType {
            Shop = 1, //商城
            Smelt = 2, //熔解
            Arena = 3,//竞技场商店
            Contribute = 4, //联盟商店
        }

        /// <summary>
        /// Normal (0) through VipWeek (5) are used directly as indexes into _normalSubPanels and as
        /// the tab index for View.SelectTabBtn, so their order must match the array built in the
        /// constructor. None (100) is only the starting value of _subType and is not a valid index.
        /// </summary>
        public enum SubNormalShopType {
            None = 100,
            Normal = 0,
            Treasure,
            BuyGold,
            MonthCard,
            Growth,
            VipWeek,
        }
        /// <summary>
        /// Loads one normal-shop sub-panel prefab on first use and re-initialises its view
        /// component each time it is shown.
        /// </summary>
        private class SubNormalShopEntity {
            private GameObject _panel;
            private readonly string _prefabPath;
            private Type _viewType;
            private SubNormalShopType _type;


            public SubNormalShopEntity(SubNormalShopType type, Type viewType, string prefabPath) {
                _type = type;
                _viewType = viewType;
                _prefabPath = prefabPath;
            }

            public GameObject Panel {
                get { return _panel; }
            }

            /// <summary>
            /// The prefab is instantiated only on the first call and kept afterwards. A zero
            /// sizeDelta makes it take the size spanned by its anchors. Every call looks up the
            /// component by the view type's name and calls its Init, so the panel data is refreshed
            /// on each show, not only on creation.
            /// </summary>
            public void Init(Transform parent) {
                //加载gam
                if (_panel == null) {
                    _panel = DisplayUtils.CreateUiToParent(_prefabPath,parent);
                    _panel.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                }
                (_panel.GetComponent(_viewType.Name) as SubNormalShopPanel).Init();
            }
        }

        /// <summary>
        /// Created eagerly through the private constructor, so the sub-panel table exists before
        /// any view is bound.
        /// </summary>
        private static readonly ShopController mInstance = new ShopController();
        private GameObject _excShopPanel;
        private Transform _cachedShopTf;

        /// <summary>
        /// Keeps _cachedShopTf in step with the panel so the HTTP callbacks can find child nodes
        /// without fetching the transform again; assigning null clears both.
        /// </summary>
        private GameObject excShopPanel {
            get { return _excShopPanel; }
            set {
                _excShopPanel = value;
                _cachedShopTf = value == null ? null : value.transform;
            }
        }
        private GameObject _normalPanel;
        private GameObject _chestPanel;
        private GameObject _buyGoldPanel;
        private GameObject _monthCardPanel;
        private GameObject _growthPanel;
        private GameObject _vipweekPanel;
        private readonly SubNormalShopEntity[] _normalSubPanels;
        private SubNormalShopType _subType = SubNormalShopType.None;
        private bool _rechargeMonthActivity;
        private bool _growthActivity;

        /// <summary>
        /// The entries are listed in SubNormalShopType order (Normal=0 … VipWeek=5) because
        /// ShowNormalShop indexes the array by the enum value. Reordering or inserting an entry
        /// without changing the enum would show the wrong panel for a tab.
        /// </summary>
        ShopController() {
            _normalSubPanels = new[] { 
                new SubNormalShopEntity(SubNormalShopType.Normal,typeof(NormalShopPanel),"GUI/Shop/ShopPanel"),
                new SubNormalShopEntity(SubNormalShopType.Treasure,typeof(TreasureView),"GUI/Shop/TresurePanel"),
                new SubNormalShopEntity(SubNormalShopType.BuyGold,typeof(BuyGoldView),"GUI/Shop/BuyGoldPanel"),
                new SubNormalShopEntity(SubNormalShopType.MonthCard,typeof(MonthCardPanel),"GUI/Shop/MonthCardPanel"),
                new SubNormalShopEntity(SubNormalShopType.Growth,typeof(GrowthPanel),"GUI/Shop/GrowthPanel"),
                new SubNormalShopEntity(SubNormalShopType.VipWeek,typeof(VipWeekPanel),"GUI/Shop/VipWeekPanel")
            };
        }

        public static ShopController Instance {
            get {
                return mInstance;
            }
        }
        JsonData _shopJson;
        ShopType _type;
        ShopVo _shopInfo;

        /// <summary>
        /// Stores the flags that InitShop passes to View.Init on every open, so this has to run
        /// before the shop is opened for them to take effect.
        /// </summary>
        public void InitConfigData(int buyGoldNum, bool growthActivity, bool rechargeMonthActivity) {
            BuyGoldTime = buyGoldNum;
            _growthActivity = growthActivity;
            _rechargeMonthActivity = rechargeMonthActivity;
        }

        /// <summary>
        /// An existing exchange panel is destroyed only when the requested type differs from the
        /// last _type. Reopening the same exchange shop therefore reuses its panel, while switching
        /// from Arena (3) to Smelt (2) rebuilds it. The comparison has to happen here, before
        /// CreateExcShop or ShowNormalShop overwrite _type.
        /// </summary>
        public void InitShop(ShopType type,SubNormalShopType subType = SubNormalShopType.Normal) {
            View.Show();
            View.Init(_growthActivity,_rechargeMonthActivity);

            HUDController.Instance.SetHudState(HUDViewState.PlayerBar | HUDViewState.TopBtns | HUDViewState.Bottom, HUDViewTopsButtonState.Back);

            if (excShopPanel != null && type != _type) {
                GameObject.Destroy(excShopPanel);
                excShopPanel = null;
            }
            
            if (type != ShopType.Shop) {
                CreateExcShop(type, View.gameObject);
            }
            else {
                ShowNormalShop(subType);
            }
        }

        /// <summary>
        /// Setting _type to Shop makes later RefershTopInfo calls return early. The chosen
        /// sub-panel is then loaded under View.ButtonPanel if needed, and initialised.
        /// </summary>
        private void ShowNormalShop(SubNormalShopType subType) {
            _type = ShopType.Shop;

            _subType = subType;

            View.SelectTabBtn((int)subType);
            _normalSubPanels[(int) subType].Init(View.ButtonPanel.transform);

            // Walks every entry and activates only the one whose index equals subType; entries
            // never loaded have a null Panel and are skipped. Example: with BuyGold (2), index 2
            // is shown, and any earlier loaded Normal or Treasure panel is hidden.
            int i = _normalSubPanels.Length;
            while (i-- > 0) {
                if (_normalSubPanels[i].Panel != null) {
                    _normalSubPanels[i].Panel.SetActive(i == (int)subType);
                }
            }

            // Unity's bool conversion treats both null and destroyed objects as false. The
            // exchange panel is only hidden here, so CreateExcShop can reactivate it later.
            if (excShopPanel) {
                excShopPanel.SetActive(false);
            }

            View.ShopPanel.SetActive(true);
        }

        /// <summary>
        /// This method and the other tab wrappers below are bound to the tab buttons in OnBind.
        /// </summary>
        public void CreateNormalShop() {
            ShowNormalShop(SubNormalShopType.Normal);
        }

        //宝箱商店
        private void CreateChestPanel() {
            ShowNormalShop(SubNormalShopType.Treasure);
        }

        //金币商店
        public void CreateBuyGoldPanel() {
            ShowNormalShop(SubNormalShopType.BuyGold);
        }

        //月卡商店
        public void CreateMonthCardPanel() {
            ShowNormalShop(SubNormalShopType.MonthCard);
        }

        //成长基金页面
        public void CreateGrowthPanel() {
            ShowNormalShop(SubNormalShopType.Growth);
        }
        //vip周常
        void CreateVipWeekPanel() {
            ShowNormalShop(SubNormalShopType.VipWeek);
        }

        //特殊商店（需传入类型）
        private void CreateExcShop(ShopType type, GameObject parent)
        {
            // _type is set first because the posted request, the reply callback, RefershTopInfo
            // and CreateExcItem all read it.
            _type = type;
            View.ShopPanel.SetActive(false);

            // The exchange panel is a separate instance of the same ShopPanel prefab that the
            // Normal tab uses. A panel kept from an earlier call of the same type is just
            // reactivated.
            if (excShopPanel == null) {
                excShopPanel = DisplayUtils.CreateUiToParent("GUI/Shop/ShopPanel", parent.transform);//加载物品panel
                excShopPanel.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
            } else {
                excShopPanel.SetActive(true);
            }

            // The request is asynchronous. The panel is active before data arrives, and the lambda
            // fills it in when the reply to Mall.doGetMall comes back.
            WWWForm form = new WWWForm();
            form.AddField("type", (int)_type);
            HTTP.JsonAct("?act=Mall.doGetMall", form, (ret) =>{
                Transform transMail = _cachedShopTf.Find("RefreshInfo").transform;
                // Shows used refreshes over the limit, e.g. currentRefreshNum 1 and refreshNum 3
                // display "1/3". The refresh price goes next to the Sale icon.
                transMail.Find("Text/Num").GetComponent<Text>().text = ret.data["currentRefreshNum"] + "/" + ret.data["refreshNum"];
                _cachedShopTf.Find("Sale/Price").GetComponent<Text>().text = ret.data["refreshPrice"].ToString();


                _cachedShopTf.Find("Buttom").gameObject.SetActive(true);
                // Listeners are cleared before adding, so repeated loads and refreshes leave a
                // single runtime RefreshMailInfo listener on the button.
                _cachedShopTf.Find("Buttom/RefreshBtn").GetComponent<Button>().onClick.RemoveAllListeners();
                _cachedShopTf.Find("Buttom/RefreshBtn").GetComponent<Button>().onClick.AddListener(RefreshMailInfo);

                RefershTopInfo();
                 
                _cachedShopTf.Find("SpecialItemMask").gameObject.SetActive(true);
                var grid = _cachedShopTf.Find("SpecialItemMask/Rect/Grid");

                // These cached values let RefreshMailInfo refuse a refresh locally, without a
                // request, once the limit is used up.
                RefreshTimes = (int)ret.data["refreshNum"];
                CurrentTimes = (int)ret.data["currentRefreshNum"];
                Diamond = (int)ret.data["refreshPrice"];

                // Arena and Smelt get a larger grid cell and spacing; other exchange types keep
                // whatever values the grid already has.
                if (_type == ShopType.Arena || _type == ShopType.Smelt) {
                    grid.GetComponent<GridLayoutGroup>().cellSize = new Vector2(180, 220);
                    grid.GetComponent<GridLayoutGroup>().spacing = new Vector2(30, 50);
                }

                List<JsonData> goodsList = ret.data["shop"].asList();
                CreateExcItem(grid, goodsList);
            });
        }

        /// <summary>
        /// Handles the refresh button. The limit check uses counts cached from the last server
        /// reply: with CurrentTimes 3 and RefreshTimes 3, a dialog is shown and nothing is sent.
        /// Otherwise Mall.doRefresh is posted for the current _type, and its reply rebuilds the
        /// panel the same way the initial load does, including re-registering this handler.
        /// </summary>
        private void RefreshMailInfo() {
            //刷新免费次数上限
            if (CurrentTimes >= RefreshTimes) {
                DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("dialog", "Up VIP lV"),null);
                return;
            }
            WWWForm form = new WWWForm();
            form.AddField("type", (int)_type);
            HTTP.JsonAct("?act=Mall.doRefresh", form, (ret) => {
                Transform transMail = _cachedShopTf.Find("RefreshInfo").transform;
                transMail.Find("Text/Num").GetComponent<Text>().text = ret.data["currentRefreshNum"] + "/" + ret.data["refreshNum"];
                _cachedShopTf.Find("Sale/Price").GetComponent<Text>().text = ret.data["refreshPrice"].ToString();

              
                _cachedShopTf.Find("Buttom").gameObject.SetActive(true);
                _cachedShopTf.Find("Buttom/RefreshBtn").GetComponent<Button>().onClick.RemoveAllListeners();
                _cachedShopTf.Find("Buttom/RefreshBtn").GetComponent<Button>().onClick.AddListener(RefreshMailInfo);

                RefershTopInfo();
                
                _cachedShopTf.Find("SpecialItemMask").gameObject.SetActive(true);
                RefreshTimes = (int)ret.data["refreshNum"];
                CurrentTimes = (int)ret.data["currentRefreshNum"];
                Diamond = (int)ret.data["refreshPrice"];

                var grid = _cachedShopTf.Find("SpecialItemMask/Rect/Grid");
                if (_type == ShopType.Arena || _type == ShopType.Smelt) {
                    grid.GetComponent<GridLayoutGroup>().cellSize = new Vector2(180, 220);
                    grid.GetComponent<GridLayoutGroup>().spacing = new Vector2(30, 50);
                }

                List<JsonData> goodsList = ret.data["shop"].asList();
                CreateExcItem(grid, goodsList);
            });
        }


        /// <summary>
        /// Clears the grid, then builds one SpecialItem per server entry. Each id is looked up in
        /// the static shop table and skipped unless that item's type equals the current _type. For
        /// example, three entries with one belonging to another shop produce two items. The
        /// server's count is handed to the item view unchanged.
        /// </summary>
        private void CreateExcItem(Transform parent, List<JsonData> goodsList) {
            DisplayUtils.DestoryAllChildren(parent);
            for (int i = 0; i < goodsList.Count; i++) {
                //根据shopid查询对应的物品
                ShopItemVo itemVo = StaticHttpData.Instance.GetShopItem((int)goodsList[i]["id"]);

                if (itemVo.type != (int)_type) {
                    continue;
                }

                int number = (int)goodsList[i]["count"];
                GameObject itemPanel = DisplayUtils.CreateUiToParent("GUI/Shop/SpecialItem", parent);

                itemPanel.GetComponent<ShopItemDetail>().SetExcItemInfo(itemVo, _type, number);
            }
        }

        /// <summary>
        /// Refresh limit, refreshes used and refresh price, taken from the latest Mall reply.
        /// </summary>
        int RefreshTimes;
        int CurrentTimes;
        int Diamond;

        /// <summary>
        /// Updates the currency header of the exchange panel. It returns early for the normal shop,
        /// and when there is no exchange panel or no TopInfo child, so OnViewShown and the purchase
        /// callback can call it whichever shop is open. For Smelt and Arena it puts the matching
        /// icon on both the header and the refresh price, and shows the player's balance from
        /// UserModel. Contribute updates only the balance and the tip text.
        /// </summary>
        private void RefershTopInfo() {
            if (_type == ShopType.Shop) {
                return;
            }
            
            GameObject panel = excShopPanel;
            if (panel == null || panel.transform.Find("TopInfo") == null) {
                return;
            }

            GameObject TopInfo = _cachedShopTf.Find("TopInfo").gameObject;
            GameObject TopTips = _cachedShopTf.Find("TopTips").gameObject;
            GameObject RefreshInfo = _cachedShopTf.Find("RefreshInfo").gameObject;

            Transform topInfoTf = TopInfo.transform;
            
            switch (_type) {
                case ShopType.Shop:
                    TopInfo.SetActive(false);
                    TopTips.transform.Find("Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("shop", "tips");
                    break;
                case ShopType.Smelt:
                    string smeltIcon = "icon/common/icon_smelt_60x60";
					
					TopInfo.SetActive(true);
                    topInfoTf.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(smeltIcon);

	                _cachedShopTf.Find("Sale/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(smeltIcon);

                    topInfoTf.Find("NumText").GetComponent<Text>().text = UserModel.Instance.Smelting.ToString();
                    TopTips.transform.Find("Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("shop", "rldhtips"); ;
                    break;
                case ShopType.Arena:
                    string arenaIcon = "icon/common/icon_credit_60x60";
					
					TopInfo.SetActive(true);
					topInfoTf.Find("Image").GetComponent<Image>().overrideSprite = Resources.Load<Sprite>(arenaIcon);

					_cachedShopTf.Find("Sale/Image").GetComponent<Image>().sprite = Resources.Load<Sprite>(arenaIcon);

                    topInfoTf.Find("NumText").GetComponent<Text>().text = UserModel.Instance.Credit.ToString();
                    TopTips.transform.Find("Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("shop", "swdhtips"); ;
                    break;
                case ShopType.Contribute:
                    topInfoTf.Find("NumText").GetComponent<Text>().text = UserModel.Instance.contribution.ToString();
                    TopTips.transform.Find("Text").GetComponent<Text>().text = LanguageSystem.Instance.getText("shop", "xmzltips"); ;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Buys one unit of an exchange item. A non-zero discount counts in tenths of the price and
        /// is rounded up: price 150 with discount 8 gives ceil(150*8*0.1) = 120, while discount 0
        /// means full price. The type argument overwrites _type, which decides the currency
        /// checked, the type sent and what RefershTopInfo shows afterwards.
        /// </summary>
        public void BuyExcItem(ShopItemVo buyItem, Action<bool> callback, ShopType type) {
            int price;
            if (buyItem.discount != 0) {
                price = (int)Math.Ceiling(buyItem.price * buyItem.discount * 0.1);
            } else {
                price = buyItem.price;
            }

            _type = type;
            
            #region 判断购买材料是否充足
            // Each shop type is checked against its own currency. When the player is short, an
            // error sound and dialog appear, callback gets false and no request is sent. Types
            // outside the four cases skip the check.
            switch (_type) {
                case ShopType.Shop:
                    if (price > UserModel.Instance.Diamond) {
                        AudioManager.Instance.PlayError();
                        DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("ShopController", "zs"),null);
                        callback(false);
                        return;
                    }
                    break;
                case ShopType.Smelt:
                    if (price > UserModel.Instance.Smelting) {
                        AudioManager.Instance.PlayError();
                        DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("ShopController", "slz"),null);
                        callback(false);
                        return;
                    }
                    break;
                case ShopType.Arena:
                    if (price > UserModel.Instance.Credit) {
                        AudioManager.Instance.PlayError();
                        DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("ShopController", "sw"),null);
                        callback(false);
                        return;
                    }
                    break;
                case ShopType.Contribute:
                    if (price > UserModel.Instance.contribution) {
                        AudioManager.Instance.PlayError();
                        DialogSystem.Instance.ShowConfirmDialog(LanguageSystem.Instance.getText("ShopController", "gx"),null);
                        callback(false);
                        return;
                    }
                    break;
                default:
                    break;
            }
            #endregion
            // The purchase count is fixed at 1 per request.
            WWWForm form = new WWWForm();
            form.AddField("type", (int)_type);
            form.AddField("id", buyItem.id);
            form.AddField("count", 1);

            Debug.Log("_type="+_type+",buyItem.id="+buyItem.id+",count="+ 1);
            // callback(true) runs only once the server replies, before the award dialog opens. The
            // header is then refreshed, re-reading the balance from UserModel.
            HTTP.JsonAct("?act=Mall.doBuyGoodsById", form, (ret) => {
                Debug.Log(ret.data.ToJson());
                callback(true);
                DialogSystem.Instance.ShowGetItemDialog(ret.data["award"],
                LanguageSystem.Instance.getText("dialog", "buy success"),
                LanguageSystem.Instance.getText("common", "get item"),null);
                //刷新顶部数据
                RefershTopInfo();
            });
        }

        #region 事件
        /// <summary>
        /// Wires each tab button to the wrapper that shows its sub-panel.
        /// </summary>
        protected override void OnBind(ShopView view) {
            base.OnBind(view);
            View.ShopIconBtn.onClick.AddListener(CreateNormalShop);
            View.TreasureIconBtn.onClick.AddListener(CreateChestPanel);
            View.BuyGoldBtn.onClick.AddListener(CreateBuyGoldPanel);
            View.MonthCardBtn.onClick.AddListener(CreateMonthCardPanel);
            View.GrowthBtn.onClick.AddListener(CreateGrowthPanel);
            View.VipWeekBtn.onClick.AddListener(CreateVipWeekPanel);
        }

        /// <summary>
        /// RemoveAllListeners clears every runtime listener on these buttons, not only those added
        /// in OnBind.
        /// </summary>
        protected override void OnUnbind(ShopView view) {
            base.OnUnbind(view);
            View.ShopIconBtn.onClick.RemoveAllListeners();
            View.TreasureIconBtn.onClick.RemoveAllListeners();
            View.BuyGoldBtn.onClick.RemoveAllListeners();
            View.MonthCardBtn.onClick.RemoveAllListeners();
            View.GrowthBtn.onClick.RemoveAllListeners();
        }
        #endregion
        public int BuyGoldTime;
        #region 进入购买钻石界面
        /// <summary>
        /// Refreshes the exchange header each time the view becomes visible; for the normal shop
        /// this returns without changes.
        /// </summary>
        protected override void OnViewShown() {
            base.OnViewShown();
            RefershTopInfo();
        }
        #endregion
    }
}

/*
 * Shows the normal-mall item grid and offers a limited refresh that costs diamonds. Init and
 * RefreshMailInfo both post the NormallMall type and apply the reply the same way: they set the
 * refresh counter text, RefreshTimes, CurrentTimes and the price in Diamond, then rebuild the grid
 * through CreateExcItem. RefreshMailInfo checks the count limit and the user's diamonds locally
 * before sending anything. Each created item receives Init as its callback, so an item can trigger
 * a full reload.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Dialog;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Controller.Shop;
using Galletor.Hunter.Util;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Manager;
using LitJson;
using System.Collections.Generic;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Controller.Recharge;

namespace Galletor.Hunter.View.Shop
{
    public class NormalShopPanel : SubNormalShopPanel
    {
        /// <summary>
        /// Set in Awake and read inside the response callbacks, so Awake must have run before a
        /// reply arrives.
        /// </summary>
        private Transform _cachedTf;

        /// <summary>
		/// 刷新道具
		/// </summary>
		public Button RefreshBtn;
        /// <summary>
		/// 刷新次数 
		/// </summary>
		public int RefreshTimes;
        /// <summary>
		/// 当前刷新次数 
		/// </summary>
		public int CurrentTimes;

        private int _dataTime = 0;
        /// <summary>
        /// Refresh price taken from the last reply, compared against the user's diamonds before a
        /// refresh is requested.
        /// </summary>
        private int Diamond;



        public override void Init()
        {


            WWWForm data = new WWWForm();
            data.AddField("type", (int)ValueofEnum.MallType.NormallMall);

            HTTP.JsonAct("?act=Mall.doGetMall", data, ret =>
            {
                UnityEngine.Debug.Log("0908098979868" + ret.data.ToJson());

                UnityEngine.Debug.Log("进入商城吗进入商城吗");
                _dataTime = TimeManager.NowServer;

                Transform refreshTf = _cachedTf.Find("RefreshInfo").transform;
                // Shown as current/total: currentRefreshNum 2 and refreshNum 5 display 2/5.
                refreshTf.Find("Text/Num").GetComponent<Text>().text = ret.data["currentRefreshNum"] + "/" + ret.data["refreshNum"];
                RefreshTimes = (int)ret.data["refreshNum"];
                CurrentTimes = (int)ret.data["currentRefreshNum"];
                _cachedTf.Find("Sale/Price").GetComponent<Text>().text = (ret.data["refreshPrice"]).ToString();
                Diamond = (int)ret.data["refreshPrice"];
                _cachedTf.Find("Buttom").gameObject.SetActive(true);
                RefreshBtn.onClick.RemoveAllListeners();
                // The refresh button gets its listener only after a successful load; until then
                // clicking it does nothing from this class.
                RefreshBtn.onClick.AddListener(RefreshMailInfo);

                _cachedTf.Find("TopInfo").gameObject.SetActive(false);
                _cachedTf.Find("SpecialItemMask").gameObject.SetActive(true);
                Transform goodsGridTf = _cachedTf.Find("SpecialItemMask/Rect/Grid");


                List<JsonData> goodsList = ret.data["shop"].asList();

                CreateExcItem(goodsGridTf, goodsList);
            },
            true, false);

        }

        /// <summary>
        /// 刷新商店信息
        /// </summary>
        private void RefreshMailInfo()
        {
            // At or past the limit, for example CurrentTimes 5 with RefreshTimes 5, only a dialog
            // is shown and no request is sent.
            if (CurrentTimes >= RefreshTimes)
            {
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("dialog", "Up VIP lV"), null, null);
                return;
            }

			// A price above the user's diamonds, for example 50 against 40, opens the no-diamond
			// dialog, whose two callbacks open recharge or close the shop; equal amounts pass.
			if (Diamond > Singleton<UserModel>.Instance.Diamond) {
				DialogSystem.Instance.ShowNoDiamondDialog(
					Singleton<LanguageSystem>.Instance.getText("common", "no diamond"),   
					RechargeController.Instance.Init,
					ShopController.Instance.Close);
				return;
			}
            WWWForm data = new WWWForm();
            data.AddField("type", (int)ValueofEnum.MallType.NormallMall);

            // The refresh reply carries the same fields as the initial load and is applied
            // identically, so a change to one callback must be copied to the other.
            HTTP.JsonAct("?act=Mall.doRefresh", data, ret =>
            {
                UnityEngine.Debug.Log("0908098979868"+ret.data.ToJson());
             
                Transform refreshTf = _cachedTf.Find("RefreshInfo").transform;
                refreshTf.Find("Text/Num").GetComponent<Text>().text = ret.data["currentRefreshNum"] + "/" + ret.data["refreshNum"];
                RefreshTimes = (int)ret.data["refreshNum"];
                CurrentTimes = (int)ret.data["currentRefreshNum"];
                _cachedTf.Find("Sale/Price").GetComponent<Text>().text = (ret.data["refreshPrice"]).ToString();
                Diamond = (int)ret.data["refreshPrice"];
                _cachedTf.Find("Buttom").gameObject.SetActive(true);
                RefreshBtn.onClick.RemoveAllListeners();
                RefreshBtn.onClick.AddListener(RefreshMailInfo);

                _cachedTf.Find("TopInfo").gameObject.SetActive(false);
                _cachedTf.Find("SpecialItemMask").gameObject.SetActive(true);
                Transform goodsGridTf = _cachedTf.Find("SpecialItemMask/Rect/Grid");


                List<JsonData> goodsList = ret.data["shop"].asList();

                CreateExcItem(goodsGridTf, goodsList);
            },
            true, false);


          
        }

        /// <summary>
        /// 创建商品条目
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="goodsList"></param>
        private void CreateExcItem(Transform parent, List<JsonData> goodsList)
        {
            // Clears the grid before adding items, so each reload replaces the items instead of
            // appending to them.
            DisplayUtils.DestoryAllChildren(parent);
            int nomarlShop = (int)ValueofEnum.MallType.NormallMall; 

            for (int i = 0; i < goodsList.Count; i++)
            {

                // The reply supplies only id and count; the item's type and other details come
                // from the static shop table looked up by id.
                ShopItemVo consumableVo = Singleton<StaticHttpData>.Instance.GetShopItem((int)goodsList[i]["id"]);

                // Items whose static type is not the normal mall are skipped even when the server
                // lists them.
                if (consumableVo.type != nomarlShop)
                    continue;
                int goodsNum = (int)goodsList[i]["count"];
                GameObject item = DisplayUtils.CreateUiToParent("GUI/Shop/SpecialItem", parent);
                // Passing Init as the callback lets an item reload the whole panel, which fetches
                // the list again and rebuilds this grid.
                item.GetComponent<ShopItemDetail>().SetExcItemInfo(consumableVo, ShopController.ShopType.Shop, goodsNum,Init);

            }
        }

        private void Awake()
        {
            transform.Find("TopTips/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("shop", "tips");


            transform.Find("RefreshInfo/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("shop", "jrsx");
            transform.Find("RefreshInfo/RefreshTimes").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("shop", "sxcscz");
            transform.Find("RefreshInfo/VIPinfo").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getText("shop", "tsvip");



            _cachedTf = transform;

        }
    }
}

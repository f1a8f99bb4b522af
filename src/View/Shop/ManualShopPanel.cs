/*
 * Shows the growth-plan purchase button in one of three states fetched from the server: buy, claim
 * or greyed out. Init loads the state at most once per 60 units of TimeManager.NowServer. NotBuy
 * or hasBuy then rewire the single BuyBtn by toggling its BuyImg and GetImg children and replacing
 * its click listener. Claiming through GetGrowth ends in hasBuy(0), which greys the button without
 * another fetch, and Awake assigns the background and both button sprites.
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
using Galletor.Hunter.Controller.Recharge;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Recharging;


namespace Galletor.Hunter.View.Shop
{
    public class GrowthPanel : SubNormalShopPanel
    {
        /// <summary>
        /// 购买按钮,购买后启动变成取得按钮
        /// </summary>
        public Button BuyBtn;

        /// <summary>
        /// Server time of the last load, set inside the response callback; 0 means nothing has
        /// loaded yet, which turns the throttle below off.
        /// </summary>
        private int _dataTime=0;
        public override void Init()
        {
            // Skips the request when the last load is recent: loaded at 1000 and now 1030 gives 30
            // < 60, so the current button state stays; at 1060 the difference is 60 and it
            // reloads.
            if (_dataTime != 0 && (TimeManager.NowServer - _dataTime < 60))
            {
                return;
            }

            HTTP.JsonAct("?act=User.getGrowth", null, ret =>
            {
                _dataTime = TimeManager.NowServer;
                // A zero user_growth_money means the plan is not bought; otherwise the diamond
                // field decides between claimable and greyed.
                if ((int)ret.data["user_growth_money"] == 0)
                {
                    NotBuy();
                }
                else
                {
                    hasBuy((int)ret.data["diamond"]);
                }
            },
            true, false);
        }

        /// <summary>
        /// 没有买
        /// </summary>
        private void NotBuy()
        {
            BuyBtn.transform.Find("BuyImg").gameObject.SetActive(true);
            BuyBtn.transform.Find("GetImg").gameObject.SetActive(false);
            // Clearing first keeps repeated Init calls from stacking several purchase handlers on
            // the same button.
            BuyBtn.onClick.RemoveAllListeners();
            BuyBtn.onClick.AddListener(() =>
            {
                RechargeVO data = Singleton<StaticHttpData>.Instance.GetBuyRechargeByType((int)ValueofEnum.RechargeType.CZJJ);
                RechargeModel.Instance.CreateOrder(data);
            });
        }
        /// <summary>
        /// 已经买
        /// </summary>
        /// <param name="state"></param>
        private void hasBuy(int state)
        {
            BuyBtn.transform.Find("BuyImg").gameObject.SetActive(false);
            BuyBtn.transform.Find("GetImg").gameObject.SetActive(true);

            // State 0 greys and disables the button; a non-interactable Button does not invoke
            // onClick, so a listener left from an earlier state cannot fire.
            if (state == 0)
            {
                Material mat = (Material)Resources.Load("Materials/Grey Material");
                BuyBtn.GetComponent<Image>().material = mat;
                BuyBtn.transform.Find("GetImg").GetComponent<Image>().material = mat;
                BuyBtn.interactable = false;
            }
            else
            {
                // Clearing the material undoes an earlier greying, because the same button object
                // is reused across states.
                BuyBtn.GetComponent<Image>().material = null;
                BuyBtn.transform.Find("GetImg").GetComponent<Image>().material = null;
                BuyBtn.interactable = true;
                BuyBtn.onClick.RemoveAllListeners();

                BuyBtn.onClick.AddListener(GetGrowth);
            }
        }

        /// <summary>
        /// 领取成长计划
        /// </summary>
        private void GetGrowth()
        {
            HTTP.JsonAct("?act=User.getGrowthAward", null, ret =>
            {
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("GiftItem", "received"), () =>
                {
                    // Greys the button locally once the dialog is confirmed instead of fetching
                    // the state again.
                    hasBuy(0);
                });
            },
            true, false);
        }

        private void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "Shop/chengzhangjijin");
            
            transform.Find("BG").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
          

            //初始化购买按钮
            path = ResourceManager.GetPath(false, true, "Shop/158buy");
            BuyBtn.transform.Find("BuyImg").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "Activity/GetAward-2");
            BuyBtn.transform.Find("GetImg").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
        }

    }
}

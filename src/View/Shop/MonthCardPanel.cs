/*
 * Drives two month-card buttons from a status list the server returns: Buy28Btn for
 * RechargeType.KAXYK and Buy88Btn for RechargeType.KAZZYK. Init requests the list every time it
 * runs and hands each matching entry's status to Set28Panel or Set88Panel. Those methods put the
 * button into a buy, claim or greyed state by setting its BuyImg and GetImg children, material,
 * interactability and click listener. Buying creates a recharge order. Claiming goes through
 * GetMonthCard, which after the confirm dialog reapplies the status switch with MonthCard.YLQ
 * rather than reloading. Awake assigns card sprites and fills the info texts.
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
using Galletor.Hunter.Controller.Recharge;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Model.Recharging;

namespace Galletor.Hunter.View.Shop
{
    public class MonthCardPanel : SubNormalShopPanel
    {
        /// <summary>
        /// 购买按钮,购买后启动变成取得按钮
        /// </summary>
        public Button Buy28Btn;
        public Button Buy88Btn;
      

        private int _dataTime = 0;
        public override void Init()
        {
            HTTP.JsonAct("?act=Recharge.showRechargeMonthAward", null, ret =>
            {
                // Entries of any other type are ignored, and if a type is absent from the list,
                // its button keeps whatever state it had before.
                List<JsonData> list = ret.data["list"].asList();
                foreach (JsonData data in list)
                {
                    if ((int)data["type"] == (int)ValueofEnum.RechargeType.KAXYK)
                    {
                        Set28Panel((int)data["status"]);
                    }

                    if ((int)data["type"] == (int)ValueofEnum.RechargeType.KAZZYK)
                    {
                        Set88Panel((int)data["status"]);
                    }
                }
            },
           true, false);
        }

        /// <summary>
        /// Status 0 shows the buy image and binds order creation for the KAXYK recharge entry.
        /// Status 1 shows the claim image, restores the default material and binds GetMonthCard.
        /// Every other value, for example 2, shows the claim image greyed and disables the button.
        /// </summary>
        private void Set28Panel(int status)
        {
            if (status == 0)
            {
                Buy28Btn.transform.Find("BuyImg").gameObject.SetActive(true);
                Buy28Btn.transform.Find("GetImg").gameObject.SetActive(false);
                // Removing existing listeners before each AddListener keeps repeated Init calls
                // from stacking several order or claim handlers on one button.
                Buy28Btn.onClick.RemoveAllListeners();
                Buy28Btn.onClick.AddListener(() =>
                {
                    RechargeVO data = Singleton<StaticHttpData>.Instance.GetBuyRechargeByType((int)ValueofEnum.RechargeType.KAXYK);
                    RechargeModel.Instance.CreateOrder(data);
                });
            }
            else if (status == 1)
            {
                Buy28Btn.transform.Find("BuyImg").gameObject.SetActive(false);
                Buy28Btn.transform.Find("GetImg").gameObject.SetActive(true);

                // Setting the material to null undoes a grey material left by an earlier call,
                // since the button object is reused across states.
                Buy28Btn.GetComponent<Image>().material = null;
                Buy28Btn.transform.Find("GetImg").GetComponent<Image>().material = null;
                Buy28Btn.interactable = true;
                Buy28Btn.onClick.RemoveAllListeners();

                Buy28Btn.onClick.AddListener(() => {
                    GetMonthCard((int)ValueofEnum.RechargeType.KAXYK);
                });
            }
            else
            {
                Buy28Btn.transform.Find("BuyImg").gameObject.SetActive(false);
                Buy28Btn.transform.Find("GetImg").gameObject.SetActive(true);

                // The same loaded material is applied to both the button and its GetImg child so
                // the whole control appears greyed.
                Material mat = (Material)Resources.Load("Materials/Grey Material");
                Buy28Btn.GetComponent<Image>().material = mat;
                Buy28Btn.transform.Find("GetImg").GetComponent<Image>().material = mat;
                // A non-interactable Button does not invoke onClick, so listeners bound in earlier
                // states stay attached but cannot fire.
                Buy28Btn.interactable = false;
            }
        }

        /// <summary>
        /// Same three-way status switch as Set28Panel, applied to Buy88Btn and the KAZZYK recharge
        /// type.
        /// </summary>
        private void Set88Panel(int status)
        {
            if (status == 0)
            {
                Buy88Btn.transform.Find("BuyImg").gameObject.SetActive(true);
                Buy88Btn.transform.Find("GetImg").gameObject.SetActive(false);
                Buy88Btn.onClick.RemoveAllListeners();
                Buy88Btn.onClick.AddListener(() =>
                {
                    RechargeVO data = Singleton<StaticHttpData>.Instance.GetBuyRechargeByType((int)ValueofEnum.RechargeType.KAZZYK);
                    RechargeModel.Instance.CreateOrder(data);
                });
            }
            else if (status == 1) {
                Buy88Btn.transform.Find("BuyImg").gameObject.SetActive(false);
                Buy88Btn.transform.Find("GetImg").gameObject.SetActive(true);

                Buy88Btn.GetComponent<Image>().material = null;
                Buy88Btn.transform.Find("GetImg").GetComponent<Image>().material = null;
                Buy88Btn.interactable = true;
                Buy88Btn.onClick.RemoveAllListeners();

                Buy88Btn.onClick.AddListener(() => {
                    GetMonthCard((int)ValueofEnum.RechargeType.KAZZYK);
                });

            }
            else
            {
                Buy88Btn.transform.Find("BuyImg").gameObject.SetActive(false);
                Buy88Btn.transform.Find("GetImg").gameObject.SetActive(true);

                Material mat = (Material)Resources.Load("Materials/Grey Material");
                Buy88Btn.GetComponent<Image>().material = mat;
                Buy88Btn.transform.Find("GetImg").GetComponent<Image>().material = mat;
                Buy88Btn.interactable = false;
            }
        }

        /// <summary>
        /// 设置购买界面
        /// </summary>
        private void SetBuyPanel()
        {
            // Puts both buttons into the buy state together; it changes only images and listeners,
            // not material or interactability.
            Buy28Btn.transform.Find("BuyImg").gameObject.SetActive(true);
            Buy28Btn.transform.Find("GetImg").gameObject.SetActive(false);

            Buy88Btn.transform.Find("BuyImg").gameObject.SetActive(true);
            Buy88Btn.transform.Find("GetImg").gameObject.SetActive(false);

            Buy28Btn.onClick.RemoveAllListeners();
            Buy28Btn.onClick.AddListener(() =>
            {
                RechargeVO data = Singleton<StaticHttpData>.Instance.GetBuyRechargeByType((int)ValueofEnum.RechargeType.KAXYK);
                RechargeModel.Instance.CreateOrder(data);
            });

            Buy88Btn.onClick.RemoveAllListeners();
            Buy88Btn.onClick.AddListener(() =>
            {
                RechargeVO data = Singleton<StaticHttpData>.Instance.GetBuyRechargeByType((int)ValueofEnum.RechargeType.KAZZYK);
                RechargeModel.Instance.CreateOrder(data);
            });

        }


        /// <summary>
        /// 领取月卡奖励
        /// </summary>
        private void GetMonthCard(int type)
        {
            // The card's recharge type travels as the type form field, the same value the status
            // list keys its entries by.
            WWWForm data = new WWWForm();
            data.AddField("type", type);

            HTTP.JsonAct("?act=Recharge.getRechargeMonthAward",data , ret =>
            {
                DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("GiftItem", "received"), () =>
                {
                    // The type selects which panel is updated, and passing MonthCard.YLQ as the
                    // status reuses the existing switch to show the claimed look without a new
                    // request.
                    if (type == (int)ValueofEnum.RechargeType.KAXYK)
                    {
                        Set28Panel((int)ValueofEnum.MonthCard.YLQ);
                    }

                    if (type == (int)ValueofEnum.RechargeType.KAZZYK)
                    {
                        Set88Panel((int)ValueofEnum.MonthCard.YLQ);
                    }}
                );
            },
            true, false);
        }

        /// <summary>
        /// Sprites are found by hierarchy path under LeftCard and RightCard; if a child is renamed,
        /// Find returns null and GetComponent throws at startup.
        /// </summary>
        private void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "monthCard/zhaocaiyueka");
            
            transform.Find("LeftCard/TopName").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "monthCard/zhizunyueka");
            transform.Find("RightCard/TopName").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            //图片

            path = ResourceManager.GetPath(false, true, "monthCard/yuekapic1");
            transform.Find("LeftCard/CardImg").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);


            path = ResourceManager.GetPath(false, true, "monthCard/yuekapic2");
            transform.Find("RightCard/CardImg").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);


            //初始化购买按钮
            path = ResourceManager.GetPath(false, true, "monthCard/28goumai");
            transform.Find("LeftCard/ButtonInfo/BuyBtn/BuyImg").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-lingqu");
            transform.Find("LeftCard/ButtonInfo/BuyBtn/GetImg").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);

            path = ResourceManager.GetPath(false, true, "monthCard/88goumai");
            transform.Find("RightCard/ButtonInfo/BuyBtn/BuyImg").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);


            path = ResourceManager.GetPath(false, true, "Common/WenZi/zi-lingqu");
            transform.Find("RightCard/ButtonInfo/BuyBtn/GetImg").GetComponent<Image>().sprite = Resources.Load<Sprite>(path);
            // Both info texts come from templates in the shop language table, each filled with two
            // fixed numeric arguments through getReplaceTxt.
            transform.Find("LeftCard/ButtonInfo/InfoGO/Text").GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("shop",
                "monthcard", 6000, 2000);
            this.transform.Find("RightCard/ButtonInfo/InfoGO/Text").
                GetComponent<Text>().text = Singleton<LanguageSystem>.Instance.getReplaceTxt("shop",
                "forevercard", 20000, 6000);
        }
    }
}

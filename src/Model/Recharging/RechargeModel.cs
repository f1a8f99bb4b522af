/*
 * Starts a purchase by asking the server to create an order, then passes the payment to one of two
 * platform paths and reports the outcome in dialogs. On the AnySDK path, a product id is chosen
 * per platform and handed to the SDK together with the order id. On the other path, the platform
 * recharge is started and the order status is polled with a repeating alarm. Polling continues
 * while the server reports status 0, and it stops on any other status or once more than 600 has
 * passed since CreateOrder. orderId and startTime are shared between ordering and polling, so a
 * new order takes over from the one being polled.
 */
using UnityEngine;
using System;
using Galletor.Hunter.Model.VO.Common;
using Galletor.Hunter.Config;
using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Dialog;
using LitJson;
using Galletor.Hunter.Controller.HUD;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Model.Spp;
using Galletor.Hunter.Platform;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Controller.TopMsg;
using Galletor.Hunter.Model.Login;
using System.Text;
using anysdk;
using allSdk;

namespace Galletor.Hunter.Model.Recharging
{
    public class RechargeModel : Singleton<RechargeModel>, IModel
    {
        /// <summary>
        /// Set from the create-order response and read by GetOrderState; each CreateOrder
        /// overwrites it.
        /// </summary>
        private string orderId = string.Empty;
        /// <summary>
        /// Base64 form of the last receipt that was posted; an identical receipt arriving again is
        /// ignored.
        /// </summary>
        private string postDataStr = string.Empty;
        private int time = 0;
        /// <summary>
        /// Server time when CreateOrder ran; polling stops once more than 600 has elapsed from it.
        /// </summary>
        private int startTime;
        /// <summary>
        /// At most one poll alarm is pending, because RegisterAlarm unregisters the previous one
        /// first.
        /// </summary>
        private Alarm alarm;

        public RechargeModel() { }


        /// <summary>
        /// 发送创建订单请求 参数请参考文档
        /// 请求成功后创建订单
        /// </summary>
        public void CreateOrder(RechargeVO info)
        {
            time = 0;
            startTime = TimeManager.NowServer;
            MLogger.Log("CreateOrder");
            SppModel.Instance.CreateOrder(info, ret =>
            {
                // A nonzero code shows the server message and stops here, so no payment path
                // starts.
                if (ret.code != 0)
                {
                    Singleton<TopMsgController>.Instance.showMsg(ret.msg);
                    return;
                }

                orderId = ret.data["orderId"].GetType<string>();
                MLogger.Log("CreateOrder:" + orderId);
                //单笔订单
                if (MpassportController.Instance().IsAnySDK)
                {
                    // The product id depends on the platform: UcnSdk uses cc_productid, HnWsSdk
                    // and XtmSdk use hwsdk, and every other platform uses the package id.
                    string id = "0";
                    switch (MpassportController.Instance().PlatFormName)
                    {
                        case PlatformNameEnum.UcnSdk:
                            id = info.cc_productid+"";
                            break;
                        case PlatformNameEnum.HnWsSdk:
                            id = info.hwsdk+"";
                            break;
                        case PlatformNameEnum.XtmSdk:
                            id = info.hwsdk;
                            break;
                        default:
                            id = info.id+"";
                            break;
                    }
                    var temp = UserModel.Instance;
                    AnySDKManager.Instance.Pay(id, info.product_name, info.rmb.ToString(), "1", Singleton<LanguageSystem>.Instance.getText("common", "diamond"), "10", temp.Uid, temp.UserName, temp.Level.ToString(), temp.Diamond.ToString(), LoginModel.Instance.CurrentServer.serverId.ToString(), orderId);
                }
                else
                {
                    // Only this branch polls for the order status; the AnySDK branch registers no
                    // alarm.
                    MpassportController.Instance().Recharge(info, ret.data);
                    RegisterAlarm();
                }

            });

        }

        private void OnSinglePaySuccess(string receipt)
        {
            try
            {
                MLogger.LogError("SingeePay Callback, receipt received");

                var postData = receipt;
                // The receipt is encoded with the platform default encoding and then turned into
                // Base64, so it can be posted as a form field and compared with the last one.
                byte[] bytes = System.Text.Encoding.Default.GetBytes(postData);

                if (postDataStr == Convert.ToBase64String(bytes))
                {
                    return;
                }
                postDataStr = Convert.ToBase64String(bytes);

                WWWForm wf = new WWWForm();
                wf.AddField("receipt", postDataStr);

                MLogger.LogError("SingeePay Callback, request : ?act=User.payIOS");
                HTTP.JsonAct("?act=User.payIOS", wf, retjd =>
                {
                    DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("RechargeModel", "czcg"));
                }, true, false);
            }
            catch
            {
            }

        }

        private void RegisterAlarm()
        {
            if (alarm != null)
            {
                TimeManager.Instance.UnRegisterAlarm(alarm);
            }
            // NowServer + 3 is multiplied by 1000, so the alarm time is given in thousandths of
            // the NowServer unit.
            alarm = new Alarm((TimeManager.NowServer + 3) * 1000L, GetOrderState);
            TimeManager.Instance.RegisterAlarm(alarm);
        }

        private void GetOrderState()
        {
            time++;
            // Returns without re-arming the alarm, which ends the polling loop.
            if (TimeManager.NowServer - startTime > 600)
                return;

            SppModel.Instance.GetOrder(orderId, ret =>
            {
                // Status 0 re-arms the alarm. Status 1 shows the success text, refreshes user info
                // and moves FirstGiftStatue from 0 to 2. Statuses 2 and 3 show their own texts and
                // end polling, and any other value ends polling without a dialog.
                switch ((int)ret.data["status"])
                {
                    case 0:
                        RegisterAlarm();
                        break;
                    case 1:
                        if (HUDController.Instance.FirstGiftStatue == 0)
                        {
                            HUDController.Instance.FirstGiftStatue = 2;
                        }
                        DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("RechargeModel", "czcg"));
                        Singleton<UserModel>.Instance.RequestUserInfo();
                        break;
                    case 2:
                        DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("RechargeModel", "czsb"));
                        break;
                    case 3:
                        DialogSystem.Instance.ShowConfirmDialog(Singleton<LanguageSystem>.Instance.getText("RechargeModel", "ddwc"));
                        break;
                }
            });
        }
    }
}

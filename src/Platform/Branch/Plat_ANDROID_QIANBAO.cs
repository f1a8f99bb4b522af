/*
 * Adapts the game's platform interface to an Android wallet SDK wrapper. Before login it hands the
 * SDK a value cut from a cookie for the game's root URL. LoginSuccess stores the SDK's JSON
 * message and returns its userId. Payment sends a fixed app code and the goods' pay_code in the
 * pay form. GetRechargeVO then passes the server's order id, notify URL and sign to the SDK.
 */
using UnityEngine;
using System.Collections.Generic;
using Galletor.Hunter.Model;
using Galletor.Hunter.Model.VO;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.Platform.Branch;
using Galletor.Framework.Log;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Net;
using Galletor.Hunter.Model.Login;
using Galletor.Hunter.Model.User;
using allSdk;
/// <summary>
/// 钱宝平台 
/// </summary>

namespace Galletor.Hunter.Platform.Branch
{
    public class Plat_ANDROID_QIANBAO : IMpassport
    {
        /// <summary>
        /// Holds only the raw "message" entry once LoginSuccess has run, and is null before that.
        /// </summary>
        private Dictionary<string, string> loginDict;
        private AndroidQianbao plat = new AndroidQianbao();

        public PlatFormMode PlatFormID { get { return PlatFormMode.ANDROID_QIANBAO; } }
        public PlatformNameEnum PlatFormName { get { return PlatformNameEnum.PlatformName_QIANBAO; } }

        public UserManagerMode UserManageStatus { get { return UserManagerMode.UserCenter; } }

        public IPlatform GetInitSDKVO()
        {
            plat.setInitParameter("YOUR_QIANBAO_APP_CODE");
            return plat;
        }

        public IPlatform GetLoginVO()
        {
            // Reads the cookie string kept for the game's root URL.
            string cookies = HTTP.Instance.GetCookies(SppRootConfig.SPPURLROOT);
            // Takes the text between the first and second '=', so "k=v" gives "v". A cookie string
            // with no '=' makes the index throw.
            plat.setLoginParameter(cookies.Split('=')[1]);
            return plat;
        }

        public string LoginSuccess(string message)
        {
            loginDict = new Dictionary<string, string>();
            loginDict.Add("message", message);

            LitJson.JsonData strUser;
            strUser = LitJson.JsonParse.decode(loginDict["message"]);
            // Returns the userId field as the display value.
            return strUser["userId"].GetType<string>();
        }

        public void LoginPlat(WWWForm form)
        {
            LitJson.JsonData jd = LitJson.JsonParse.decode(loginDict["message"]);
            // With only the "message" entry in the dictionary, this loop adds no fields.
            foreach (var key in loginDict.Keys)
            {
                if (!key.Equals("message"))
                {
                    form.AddField(loginDict[key], jd[key].GetType<string>());
                }
            }
        }

        public void PayPlat(WWWForm form, Model.VO.Common.RechargeVO goods)
        {
            // The same app code that GetInitSDKVO passes to the SDK.
            form.AddField("appCode", "YOUR_QIANBAO_APP_CODE");
            form.AddField("payCode", goods.pay_code);
        }

        public IPlatform GetUserCenterVO()
        {
            return plat;
        }

        public IPlatform GetLogoutVO()
        {
            return plat;
        }

        //是否需要从游戏服务器下发一个订单ID
        public bool needGetServerOrder
        {
            get { return true; }
        }
        //使用苹果充值相关逻辑
        public bool UseMuhePP
        {
            get { return false; }
        }
        //获取P币波币订单的Http路径
        public string getOrderPath
        {
            get { return null; }
        }

        public IPlatform GetRechargeVO(Model.VO.Common.RechargeVO goods, LitJson.JsonData orderData = null)
        {
            // orderData must be non-null and must contain signCode, orderId and payNotifyUrl.
            string sign = orderData["signCode"].GetType<string>();
            string order = orderData["orderId"].GetType<string>();
            string path = orderData["payNotifyUrl"].GetType<string>();
            // Passes the order id, the goods' pay_code, the notify URL and the sign, in that
            // order.
            plat.setPayParameter(order, goods.pay_code, path, sign);
            return plat;
        }
        public void SetGameStatus(GameStatusMode gameStatus, string nickname = null, string uid = null)
        {
            // Only ApplicationPause is forwarded to the SDK.
            if (gameStatus == GameStatusMode.ApplicationPause)
            {
                // The status name is set first, so the following send carries "ApplicationPause".
                plat.setSendMessageParameter(gameStatus.ToString());
                plat.sendMessageToSDK();
            }
        }
        //处理充值项列表
        public string GetPayListPath
        {
            get { return string.Empty; }
        }
        public bool useDefaultQuit
        {
            get { return false; }
        }
        public void QuiteAction()
        {
        }
        public void HomeInputAction()
        {
        }
        public void freeCashAction()
        {
        }
        public bool ViewFreeCash
        {
            get { return false; }
        }
        public void CheckWallow()
        {
        }

        public void ShowWallowAuthentication()
        {
        }
    }
}

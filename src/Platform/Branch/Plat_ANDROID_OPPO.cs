/*
 * Adapts the game's platform interface to an Android store SDK wrapper. The init, login, user
 * center, logout and recharge getters all hand back the one shared wrapper. LoginSuccess stores
 * the SDK's JSON message and returns its username. LoginPlat later copies ssoid and token from
 * that JSON into the server login form, so it must run after LoginSuccess. Recharge combines the
 * server's order id with the goods data, and pausing the app sends a status message to the SDK.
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
using allSdk;
/// <summary>
/// OPPO平台 
/// </summary>

namespace Galletor.Hunter.Platform.Branch
{
    public class Plat_ANDROID_OPPO : IMpassport
    {
        /// <summary>
        /// Maps SDK JSON keys to form field names, plus the raw "message". It is null until
        /// LoginSuccess runs.
        /// </summary>
        private Dictionary<string, string> loginDict;
        private AndroidOppo plat = new AndroidOppo();

        public PlatFormMode PlatFormID { get { return PlatFormMode.ANDROID_OPPO; } }
        public PlatformNameEnum PlatFormName { get { return PlatformNameEnum.PlatformName_OPPO; } }

        public UserManagerMode UserManageStatus { get { return UserManagerMode.UserCenter; } }

        public IPlatform GetInitSDKVO()
        {
            // Passes app key, secret and a fixed 0 to the shared wrapper.
            plat.setInitParameter("YOUR_OPPO_APP_KEY", "YOUR_OPPO_APP_SECRET", 0);
            return plat;
        }

        public IPlatform GetLoginVO()
        {
            return plat;
        }

        public string LoginSuccess(string message)
        {
            loginDict = new Dictionary<string, string>();
            // For ssoid and token, the JSON key and the form field name are the same.
            loginDict.Add("ssoid", "ssoid");
            loginDict.Add("token", "token");
            loginDict.Add("message", message);

            LitJson.JsonData strUser;
            strUser = LitJson.JsonParse.decode(loginDict["message"]);
            return strUser["username"].GetType<string>();
        }

        public void LoginPlat(WWWForm form)
        {
            LitJson.JsonData jd = LitJson.JsonParse.decode(loginDict["message"]);
            foreach (var key in loginDict.Keys)
            {
                if (!key.Equals("message"))
                {
                    // Adds ssoid and token from the stored message.
                    form.AddField(loginDict[key], jd[key].GetType<string>());
                }
            }
        }

        public void PayPlat(WWWForm form, Model.VO.Common.RechargeVO goods) { }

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
            // orderData must be non-null and must contain orderId.
            string order = orderData["orderId"].GetType<string>();
            LitJson.JsonData jd = LitJson.JsonParse.decode(loginDict["message"]);

            // Joins server id, uid and game name, for example "3,1001,name".
            string extra = Model.Login.LoginModel.Instance.CurrentServer.serverId + "," + Model.User.UserModel.Instance.Uid + "," + UpgradeConfig.GameName;
            // The amount is rmb times 100, so 6 gives 600. The name and description are both the
            // diamond count plus the localized word. The last argument is a fixed server
            // notification address.
            plat.setPayParameter(order, extra, goods.rmb * 100, goods.diamond + Singleton<LanguageSystem>.Instance.getText("common", "diamond"), goods.diamond + Singleton<LanguageSystem>.Instance.getText("common", "diamond"), "http://pay.callback.example/Callback/ANDROID_OPPO.php");
            return plat;
        }
        public void SetGameStatus(GameStatusMode gameStatus, string nickname = null, string uid = null)
        {
            // Only ApplicationPause reaches the SDK.
            if (gameStatus == GameStatusMode.ApplicationPause)
            {
                // The status name is set as the parameter before sending, so the SDK receives
                // "ApplicationPause".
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

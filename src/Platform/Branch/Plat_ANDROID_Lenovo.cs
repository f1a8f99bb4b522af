/*
 * Connects the game's platform interface to another Android store SDK wrapper and returns that one
 * shared wrapper from the init, login, user center, logout and recharge getters. LoginSuccess
 * keeps the SDK's JSON message and returns a fixed display name. LoginPlat later reads the lpsust
 * value from that JSON into the server login form. Recharge uses the server's order id, and
 * pausing the app forwards a message to the SDK.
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
using Galletor.Hunter.Framework.GameTime;
using Galletor.Hunter.Model.User;
using allSdk;
/// <summary>
/// LENOVO平台 
/// </summary>

namespace Galletor.Hunter.Platform.Branch
{
    public class Plat_ANDROID_LENOVO : IMpassport
    {
        /// <summary>
        /// Maps each SDK JSON key to a form field name, plus the raw "message" entry. It is null
        /// until LoginSuccess runs, so LoginPlat must follow it.
        /// </summary>
        private Dictionary<string, string> loginDict;
        private AndroidLenovo plat = new AndroidLenovo();

        public PlatFormMode PlatFormID { get { return PlatFormMode.ANDROID_LENOVO; } }
        public PlatformNameEnum PlatFormName { get { return PlatformNameEnum.PlatformName_LENOVO; } }

        public UserManagerMode UserManageStatus { get { return UserManagerMode.UserCenter; } }

        public IPlatform GetInitSDKVO()
        {
            plat.setInitParameter("YOUR_LENOVO_APP_ID");
            return plat;
        }

        public IPlatform GetLoginVO()
        {
            return plat;
        }

        public string LoginSuccess(string message)
        {
            loginDict = new Dictionary<string, string>();
            loginDict.Add("lpsust", "lpsust");
            loginDict.Add("message", message);

            // The message is not parsed here and is first decoded in LoginPlat. The name shown to
            // the player is always this fixed string.
            return "联想用户";
        }

        public void LoginPlat(WWWForm form)
        {
            LitJson.JsonData jd = LitJson.JsonParse.decode(loginDict["message"]);
            foreach (var key in loginDict.Keys)
            {
                if (!key.Equals("message"))
                {
                    // Adds one field, lpsust, taken from the stored message.
                    form.AddField(loginDict[key], jd[key].GetType<string>());
                }
            }
        }

        /// <summary>
        /// Adds no pay fields; payment data goes through GetRechargeVO instead.
        /// </summary>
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
            // Despite the default, orderData must be non-null and must contain orderId.
            string order = orderData["orderId"].GetType<string>();
            // Here uid comes before server id, for example "1001,3,name".
            string extra = UserModel.Instance.Uid + "," + Model.Login.LoginModel.Instance.CurrentServer.serverId + "," + UpgradeConfig.GameName;

            // Appends "00" as text, so an rmb of 6 gives "600".
            string good_rmb = goods.rmb + "00";

            string publicKey = "YOUR_LENOVO_PRIVATE_KEY";

            // Passes the key, the goods' lenovo_id, an empty third value, the server order, the
            // amount text and extra.
            plat.setPayParameter(publicKey, goods.lenovo_id, string.Empty, order, good_rmb, extra);
            return plat;
        }
        public void SetGameStatus(GameStatusMode gameStatus, string nickname = null, string uid = null)
        {
            if (gameStatus == GameStatusMode.ApplicationPause)
            {
                // Only ApplicationPause sends anything to the SDK; every other status is ignored.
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

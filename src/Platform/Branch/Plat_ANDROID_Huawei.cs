/*
 * Connects the game's platform interface to one Android store SDK wrapper held in a single field.
 * The init, login, user center, logout and recharge getters all return that same wrapper, some
 * after setting parameters on it. Login takes two steps: LoginSuccess stores the SDK's JSON
 * message and returns the user name, then LoginPlat copies the token from that stored JSON into
 * the game server's login form, so LoginPlat only works after LoginSuccess. Recharge builds on an
 * order sent by the game server, and the other hooks are empty or return fixed flags.
 */
using UnityEngine;
using System.Collections.Generic;

using Galletor.Framework.Log;
using Galletor.Hunter.Platform.VO;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using JsonPair = System.Collections.Generic.KeyValuePair<string, string>;
using allSdk;
/// <summary>
/// HUAWEI平台 
/// </summary>

namespace Galletor.Hunter.Platform.Branch
{
    public class Plat_ANDROID_HUAWEI : IMpassport
    {
        /// <summary>
        /// Built by LoginSuccess and null until then. Each entry maps a key in the SDK's JSON to a
        /// form field name, and the extra "message" entry holds the raw JSON.
        /// </summary>
        private Dictionary<string, string> loginDict;
        private AndroidHuawei plat = new AndroidHuawei();

        public PlatFormMode PlatFormID { get { return PlatFormMode.ANDROID_HUAWEI; } }
        public PlatformNameEnum PlatFormName { get { return PlatformNameEnum.PlatformName_HUAWEI; } }

        /// <summary>
        /// These two ids are reused by init, by the pay form and by GetRechargeVO.
        /// </summary>
        private string appId = "YOUR_HUAWEI_APP_ID";
        private string cpId = "YOUR_HUAWEI_CP_ID";

        public UserManagerMode UserManageStatus { get { return UserManagerMode.UserCenter; } }

        public IPlatform GetInitSDKVO()
        {
            // Parameters set here stay on the shared wrapper that every other getter returns.
            plat.setInitParameter(appId, cpId, "YOUR_HUAWEI_PRIVATE_KEY");
            return plat;
        }

        public IPlatform GetLoginVO()
        {
            return plat;
        }

        public string LoginSuccess(string message)
        {
            loginDict = new Dictionary<string, string>();
            // The JSON key "accesstoken" is sent to the server as the form field "access_token".
            loginDict.Add("accesstoken", "access_token");
            loginDict.Add("message", message);

            LitJson.JsonData strUser;
            strUser = LitJson.JsonParse.decode(loginDict["message"]);
            // Reads the user name from the same JSON that LoginPlat later reads the token from.
            return strUser["username"].GetType<string>();
        }

        public void LoginPlat(WWWForm form)
        {
            LitJson.JsonData jd = LitJson.JsonParse.decode(loginDict["message"]);
            foreach (var key in loginDict.Keys)
            {
                if (!key.Equals("message"))
                {
                    // With this dictionary the loop adds exactly one field: access_token, set to
                    // the message's accesstoken value.
                    form.AddField(loginDict[key], jd[key].GetType<string>());
                }
            }
        }

        public void PayPlat(WWWForm form, Model.VO.Common.RechargeVO goods)
        {
            // Appends ".00" as text, so an rmb of 6 gives "6.00".
            string good_rmb = goods.rmb + ".00";
            // The diamond count followed by the localized diamond word, for example 60 and that
            // word. It is used as both the name and the description.
            string share = goods.diamond + Singleton<LanguageSystem>.Instance.getText("common", "diamond");
            form.AddField("userID", cpId);
            form.AddField("applicationID", appId);
            form.AddField("amount", good_rmb);
            form.AddField("productName", share);
            form.AddField("productDesc", share);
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



        /// <summary>
        /// orderData defaults to null but is indexed at once, so callers must pass the server's
        /// order JSON with orderId and sign.
        /// </summary>
        public IPlatform GetRechargeVO(Model.VO.Common.RechargeVO goods, LitJson.JsonData orderData = null)
        {
            string order = orderData["orderId"].GetType<string>();
            // Joins server id, uid and game name with commas, for example "3,1001,name".
            string extra = Model.Login.LoginModel.Instance.CurrentServer.serverId + "," + Model.User.UserModel.Instance.Uid + "," + UpgradeConfig.GameName;
            string good_rmb = goods.rmb + ".00";
            string share = goods.diamond + Singleton<LanguageSystem>.Instance.getText("common", "diamond");

            // The amount goes first, then the name and description, the server order, cpId, the
            // server's sign and extra.
            plat.setPayParameter(good_rmb, share, share, order, cpId, orderData["sign"].GetType<string>(), extra);
            return plat;
        }
        public void SetGameStatus(GameStatusMode gameStatus, string nickname = null, string uid = null)
        {
        }
        //处理充值项列表
        public string GetPayListPath
        {
            get { return string.Empty; }
        }
        public bool useDefaultQuit
        {
            // True here, and QuiteAction below does nothing.
            get { return true; }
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

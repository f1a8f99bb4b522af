/*
 * Adapts one Android channel SDK to IMpassport. LoginSuccess must run first: it keeps the login
 * JSON in loginDict, which LoginPlat turns into renamed form fields and GetRechargeVO reads. Every
 * Get*VO method returns the same plat object, so init and pay parameters set on it travel with the
 * returned IPlatform. PayPlat and the status, quit, home and wallow hooks do nothing.
 */
namespace Galletor.Hunter.Platform.Branch
{
    using allSdk;
    using LitJson;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Galletor.Hunter.Framework.Common;
    using Galletor.Hunter.Logic;
    using Galletor.Hunter.Model.Login;
    using Galletor.Hunter.Model.User;
    using Galletor.Hunter.Model.VO.Common;
    using Galletor.Hunter.Platform.VO;

    public class Plat_ANDROID_BAIDUGAME : IMpassport
    {
        /// <summary>
        /// Maps JSON keys to posted field names: "Uid" is posted as "Uin" and "AccessToken" as
        /// "SessionId". The "message" entry holds the raw JSON and stays null until LoginSuccess
        /// runs.
        /// </summary>
        private Dictionary<string, string> loginDict;
        /// <summary>
        /// One SDK wrapper shared by all Get*VO methods.
        /// </summary>
        private AndroidBaidu plat = new AndroidBaidu();

        public PlatFormMode PlatFormID
        {
            get
            {
                return PlatFormMode.ANDROID_BAIDUGAME;
            }
        }

        public PlatformNameEnum PlatFormName
        {
            get
            {
                return PlatformNameEnum.ANDROID_BAIDUGAME;
            }
        }

        public UserManagerMode UserManageStatus
        {
            get
            {
                return UserManagerMode.UserCenter;
            }
        }

        public IPlatform GetInitSDKVO()
        {
            // Sets init parameters on plat before handing it back.
            plat.setInitParameter(0, "YOUR_APP_KEY");
            return this.plat;
        }

        public IPlatform GetLoginVO()
        {
            return this.plat;
        }

        public string LoginSuccess(string message)
        {
            // Rebuilt on every login, so a later login replaces the earlier message.
            this.loginDict = new Dictionary<string, string>();
            this.loginDict.Add("Uid", "Uin");
            this.loginDict.Add("AccessToken", "SessionId");
            this.loginDict.Add("message", message);
            JsonData data = JsonParse.decode(this.loginDict["message"]);
            // Returns a display label: a fixed prefix followed by the Uid value from the message.
            return ("百度用户" + data["Uid"]);
        }

        public void LoginPlat(WWWForm form)
        {
            // Re-parses the stored JSON on each call, and each mapped key must exist in it.
            JsonData data = JsonParse.decode(this.loginDict["message"]);
            foreach (string str in this.loginDict.Keys)
            {
                if (!str.Equals("message"))
                {
                    // For example, a message with Uid "123" and AccessToken "abc" yields form
                    // fields Uin=123 and SessionId=abc.
                    form.AddField(this.loginDict[str], data[str].GetType<string>());
                }
            }
        }

        public void PayPlat(WWWForm form, RechargeVO goods)
        {
        }

        public IPlatform GetUserCenterVO()
        {
            return this.plat;
        }

        public IPlatform GetLogoutVO()
        {
            return this.plat;
        }

        /// <summary>
        /// Constant answers to IMpassport: a server order is always requested, getOrderPath is null
        /// and GetPayListPath is empty.
        /// </summary>
        public bool needGetServerOrder
        {
            get { return true; }
        }

        public bool UseBriteniaPP
        {
            get
            {
                return false;
            }
        }

        public String getOrderPath { get { return null; } }

        public IPlatform GetRechargeVO(RechargeVO goods, JsonData orderData = null)
        {
            // orderData must be non-null and contain "orderId".
            string num = orderData["orderId"].GetType<string>();
            JsonData data = JsonParse.decode(loginDict["message"]);
            // Joins serverId, uid and GameName with commas, without the goods id. For example,
            // server 3 and uid 10001 give "3,10001," then the game name.
            string s = LoginModel.Instance.CurrentServer.serverId + "," + Singleton<UserModel>.Instance.Uid + "," + UpgradeConfig.GameName;
            // Passes the order id, a name made of the diamond count plus the localized "diamond"
            // text, rmb×100 as text (6 gives "600"), the constant 10 and the extra string.
            plat.setPayParameter(num, goods.diamond + Singleton<Framework.Language.LanguageSystem>.Instance.getText("common", "diamond"), (goods.rmb * 100).ToString(), 10, s);
            return this.plat;
        }

        public void SetGameStatus(GameStatusMode gameStatus, string nickname = null, string uid = null)
        {
        }

        public string GetPayListPath
        {
            get
            {
                return string.Empty;
            }
        }

        public bool useDefaultQuit
        {
            get
            {
                return true;
            }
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
            get
            {
                return false;
            }
        }

        public void CheckWallow()
        {
        }

        public void ShowWallowAuthentication()
        {

        }
    }
}

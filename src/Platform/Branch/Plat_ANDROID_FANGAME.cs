/*
 * Adapts one Android channel SDK to IMpassport. LoginSuccess must run first: it stores the login
 * JSON in loginDict, which LoginPlat turns into form fields and GetRechargeVO reads. Every Get*VO
 * method returns the same plat object, so pay parameters set on it travel with the returned
 * IPlatform. Init sets no parameters, and PayPlat and the status, quit, home and wallow hooks do
 * nothing.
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

    public class Plat_ANDROID_FANGAME : IMpassport
    {
        /// <summary>
        /// Maps JSON keys to form field names; userId, token, sessionId and loginType map to
        /// themselves, and "message" holds the raw JSON. Stays null until LoginSuccess runs.
        /// </summary>
        private Dictionary<string, string> loginDict;
        /// <summary>
        /// One SDK wrapper shared by all Get*VO methods.
        /// </summary>
        private AndroidFANGAME plat = new AndroidFANGAME();

        public PlatFormMode PlatFormID
        {
            get
            {
                return PlatFormMode.ANDROID_FANGAME;
            }
        }

        public PlatformNameEnum PlatFormName
        {
            get
            {
                return PlatformNameEnum.ANDROID_FANGAME;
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
            // Returns plat without calling setInitParameter.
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
            this.loginDict.Add("userId", "userId");
            this.loginDict.Add("token", "token");
            this.loginDict.Add("sessionId", "sessionId");
            this.loginDict.Add("loginType", "loginType");
            this.loginDict.Add("message", message);
            JsonData data = JsonParse.decode(this.loginDict["message"]);
            // Returns a display label: a fixed prefix followed by the userId value from the
            // message.
            return ("fangame用户" + data["userId"]);
        }

        public void LoginPlat(WWWForm form)
        {
            // Re-parses the stored JSON on each call, and each of the four mapped keys must exist
            // in it.
            JsonData data = JsonParse.decode(this.loginDict["message"]);
            foreach (string str in this.loginDict.Keys)
            {
                if (!str.Equals("message"))
                {
                    // Posts data[key] as a string under the mapped name, for example JSON
                    // sessionId becomes field "sessionId".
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
            get { return false; }
        }

        public String getOrderPath { get { return null; } }

        public IPlatform GetRechargeVO(RechargeVO goods, JsonData orderData = null)
        {
            // orderData must be non-null and contain "orderId".
            string orderId = orderData["orderId"].GetType<string>();
            JsonData data = JsonParse.decode(this.loginDict["message"]);
            // Joins serverId, uid, goods id and GameName with commas. For example, server 3, uid
            // 10001 and goods 6 give "3,10001,6," then the game name.
            string gameExtend = LoginModel.Instance.CurrentServer.serverId + "," + Singleton<UserModel>.Instance.Uid + "," + goods.id + "," + UpgradeConfig.GameName;
            // The product argument is goods.hwsdk rather than goods.id. The others are the order
            // id, a name made of the diamond count plus the localized "diamond" text, rmb as text,
            // rmb×100 (6 gives "600") and the extra string.
            plat.setPayParameter(orderId, goods.diamond + Singleton<Framework.Language.LanguageSystem>.Instance.getText("common", "diamond"), goods.hwsdk, goods.rmb.ToString(), (goods.rmb * 100).ToString(), gameExtend);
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

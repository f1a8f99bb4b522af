/*
 * Adapts one Android channel SDK to IMpassport. LoginSuccess must run before LoginPlat and
 * PayPlat: it keeps the login JSON in loginDict and the player id in playId. LoginPlat posts the
 * login fields, PayPlat adds player id, price and subject to the pay form, and GetRechargeVO puts
 * the server's order id and submit time on the shared plat object. Every Get*VO method returns
 * that same object.
 */
namespace Galletor.Hunter.Platform.Branch
{
    using allSdk;
    using LitJson;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Galletor.Framework.Log;
    using Galletor.Hunter.Framework.Common;
    using Galletor.Hunter.Logic;
    using Galletor.Hunter.Model.VO.Common;
    using Galletor.Hunter.Platform.VO;

    public class Plat_ANDROID_AMIGO : IMpassport
    {
        /// <summary>
        /// Maps JSON keys to posted field names, here playId and token to themselves; "message"
        /// holds the raw JSON and is never posted.
        /// </summary>
        private Dictionary<string, string> loginDict;
        /// <summary>
        /// Set by LoginSuccess and read by PayPlat; null before the first login.
        /// </summary>
        private string playId;
        private AndroidAMIGO plat = new AndroidAMIGO();

        public PlatFormMode PlatFormID
        {
            get
            {
                return PlatFormMode.ANDROID_AMIGO;
            }
        }

        public PlatformNameEnum PlatFormName
        {
            get
            {
                return PlatformNameEnum.ANDROID_AMIGO;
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
            // Sets init parameters on plat, with no arguments, before returning it.
            plat.setInitParameter();
            return this.plat;
        }

        public IPlatform GetLoginVO()
        {
            return this.plat;
        }

        public string LoginSuccess(string message)
        {
            // Rebuilt on every login, so the latest message and player id replace earlier ones.
            this.loginDict = new Dictionary<string, string>();
            this.loginDict.Add("playId", "playId");
            this.loginDict.Add("token", "token");
            this.loginDict.Add("message", message);
            JsonData data = JsonParse.decode(this.loginDict["message"]);
            // The message must contain playId; it is read once here and reused for every payment.
            this.playId = data["playId"].GetType<string>();
            // The returned label is a fixed string and includes no value from the message.
            return "金立用户";
        }

        public void LoginPlat(WWWForm form)
        {
            JsonData data = JsonParse.decode(this.loginDict["message"]);
            foreach (string str in this.loginDict.Keys)
            {
                if (!str.Equals("message"))
                {
                    // For each key except "message", data[key] is posted as a string under its
                    // mapped name, so the form gets playId and token.
                    form.AddField(this.loginDict[str], data[str].GetType<string>());
                }
            }
        }

        public void PayPlat(WWWForm form, RechargeVO goods)
        {
            // Uses the playId cached at login, so PayPlat needs LoginSuccess to have run.
            form.AddField("player_id", this.playId);
            // deal_price is goods.rmb posted through the integer overload, so 6 is sent as "6".
            form.AddField("deal_price", goods.rmb);
            // subject is the diamond count followed by the localized "diamond" text; 60 diamonds
            // gives "60" plus that text.
            form.AddField("subject", goods.diamond + Singleton<Framework.Language.LanguageSystem>.Instance.getText("common", "diamond"));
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
            // Logs a warning on each call.
            MLogger.LogWarning("Plat_ANDROID_AMIGO, GetRechargeVO");

            // orderData must be non-null and carry both "orderId" and "submit_time"; both are read
            // as strings for setPayParameter.
            string num = orderData["orderId"].GetType<string>();
            string num4 = orderData["submit_time"].GetType<string>();
            plat.setPayParameter(num, num4);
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

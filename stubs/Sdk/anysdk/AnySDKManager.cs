// Stand-in for the AnySDK plug-in (anysdk.AnySDKManager): sign-in answers at once with a platform account
// generated for this machine (a puinfo JSON the game reads); billing answers unpaid: nothing is charged.
using System;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace anysdk
{
    public class AnySDKManager
    {
        private static AnySDKManager sInstance;
        private static readonly System.Random sRandom = new System.Random();

        private Action<string> mLogoutCallback;
        private Action<string> mQuitCallback;
        private string mUserId;

        public static AnySDKManager Instance
        {
            get
            {
                if (sInstance == null)
                {
                    sInstance = new AnySDKManager();
                }
                return sInstance;
            }
        }

        // 接入的渠道; 没有渠道包时为 Default
        public allSdk.PlatformNameEnum PlatFormName { get; set; }

        public bool IsInited { get; private set; }

        // 已登录的渠道用户, 未登录为 null
        public string LoginUserId { get; private set; }

        // 最近一次支付请求的订单号
        public string LastPayOrderId { get; private set; }

        public void Init(Action<string> logoutCallback, Action<string> initCallback, Action<string> quitCallback, Action<string> switchAccountCallback)
        {
            // 切换账号由渠道界面发起, 这里没有渠道界面, 不会发生
            mLogoutCallback = logoutCallback;
            mQuitCallback = quitCallback;
            IsInited = true;
            if (initCallback != null)
            {
                initCallback("init success");
            }
        }

        public void Login(Action<string> callback)
        {
            if (mUserId == null)
            {
                mUserId = (10000000 + sRandom.Next(90000000)).ToString();
            }
            LoginUserId = mUserId;
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            string token = Guid.NewGuid().ToString("N");
            JObject puinfo = new JObject();
            puinfo["platUid"] = mUserId;
            puinfo["ptime"] = now;
            puinfo["puid"] = mUserId;
            puinfo["sign"] = token;
            puinfo["Puname"] = PlatFormName + "_" + mUserId;
            puinfo["PSign"] = token;
            puinfo["PWSign"] = token;
            puinfo["IsBind"] = 0;
            puinfo["guid"] = mUserId;
            puinfo["gname"] = PlatFormName + "_" + mUserId;
            puinfo["access_token"] = token;
            puinfo["bstr"] = string.Empty;
            if (callback != null)
            {
                callback(puinfo.ToString(Newtonsoft.Json.Formatting.None));
            }
        }

        // 登录消息里给玩家看的名字
        public string LoginSuccess(string message)
        {
            JObject puinfo = JObject.Parse(message);
            return (string)puinfo["Puname"] ?? string.Empty;
        }

        public void Logout()
        {
            LoginUserId = null;
            if (mLogoutCallback != null)
            {
                mLogoutCallback("logout success");
            }
        }

        // 渠道的退出确认: 这里没有界面, 直接同意退出
        public void QuitGame(bool showExitDialog)
        {
            if (mQuitCallback != null)
            {
                mQuitCallback("quit");
            }
        }

        // 未支付: 不扣费, 没有支付成功的通知
        public void Pay(string productId, string productName, string price, string count, string coinName, string coinRate,
            string roleId, string roleName, string roleGrade, string roleBalance, string serverId, string orderId)
        {
            LastPayOrderId = orderId;
            Debug.Log("[anysdk] pay " + productId + " (" + productName + ", " + price + ") order " + orderId + ": cancel");
        }
    }
}

// Stand-in for the allSdk platform SDK (allSdk.AllSdkPlatform): sign-in, user centre, sign-out and billing of the
// platform the game hands in. Sign-in answers at once with a user id generated for the platform and a fresh token;
// billing answers unpaid (the pay-failure callback, never the success one) unless a test sets PayApproved.
using System;
using Newtonsoft.Json.Linq;

namespace allSdk
{
    public class AllSdkPlatform
    {
        public delegate void LoginSuccessCallback(string message);
        public delegate void SdkCallback(string info);

        // 只有测试自己可以打开: 打开后 pay 回调支付成功
        public static bool PayApproved;

        private static AllSdkPlatform sInstance;
        private static readonly Random sRandom = new Random();

        private SdkCallback mLogoutCallback;
        private SdkCallback mPayFailCallback;
        private SdkCallback mUserCenterCallback;
        private string mUserId;

        public bool IsInited { get; private set; }

        // 已登录的平台用户, 未登录为 null
        public string LoginUserId { get; private set; }

        public string LoginToken { get; private set; }

        public static AllSdkPlatform instance()
        {
            if (sInstance == null)
            {
                sInstance = new AllSdkPlatform();
            }
            return sInstance;
        }

        public void init(IPlatform platform, SdkCallback logoutCallback, SdkCallback initCallback, SdkCallback quitCallback,
            SdkCallback loginFailCallback, SdkCallback payFailCallback, SdkCallback switchAccountCallback,
            SdkCallback pauseCallback, SdkCallback userCenterCallback)
        {
            mLogoutCallback = logoutCallback;
            mPayFailCallback = payFailCallback;
            mUserCenterCallback = userCenterCallback;
            // 退出、登录失败、切换账号、暂停由平台界面发起, 这里没有平台界面, 不会发生
            IsInited = true;
            AllSdkMain.instance().Log("init " + platform.PlatformName);
            if (initCallback != null)
            {
                initCallback(Info(platform, "init", "success"));
            }
        }

        public void login(IPlatform platform, LoginSuccessCallback callback)
        {
            if (mUserId == null)
            {
                // 本机在该平台上的账号: 第一次登录时生成, 之后不变
                mUserId = (10000000 + sRandom.Next(90000000)).ToString();
            }
            LoginUserId = mUserId;
            LoginToken = Guid.NewGuid().ToString("N");
            string message = platform.LoginMessage(LoginUserId, LoginToken);
            AllSdkMain.instance().Log("login " + platform.PlatformName + ": " + message);
            if (callback != null)
            {
                callback(message);
            }
        }

        // 平台用户中心: 这里没有界面可显示, 打开即关闭, 经游戏给的回调告知
        public void userCenter(IPlatform platform)
        {
            AllSdkMain.instance().Log("userCenter " + platform.PlatformName);
            if (mUserCenterCallback != null)
            {
                mUserCenterCallback(Info(platform, "userCenter", LoginUserId == null ? "notLogin" : "close"));
            }
        }

        public void logout(IPlatform platform)
        {
            AllSdkMain.instance().Log("logout " + platform.PlatformName);
            LoginUserId = null;
            LoginToken = null;
            if (mLogoutCallback != null)
            {
                mLogoutCallback(Info(platform, "logout", "success"));
            }
        }

        public void pay(IPlatform platform, SdkCallback paySuccessCallback)
        {
            if (PayApproved && LoginUserId != null)
            {
                JObject receipt = new JObject();
                receipt["orderId"] = platform.PayOrderId ?? string.Empty;
                receipt["packageName"] = platform.PlatformName.ToString();
                receipt["productId"] = platform.PayProductId ?? string.Empty;
                receipt["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
                receipt["purchaseState"] = "0";
                receipt["developerPayload"] = string.Join(",", platform.PayParameters ?? new object[0]);
                receipt["purchaseToken"] = Guid.NewGuid().ToString("N");
                receipt["signture"] = LoginToken;
                string paid = receipt.ToString(Newtonsoft.Json.Formatting.None);
                AllSdkMain.instance().Log("pay " + platform.PlatformName + " paid: " + paid);
                if (paySuccessCallback != null)
                {
                    paySuccessCallback(paid);
                }
                return;
            }
            // 未支付: 用户取消 (未登录时为失败)
            string result = LoginUserId == null ? "notLogin" : "cancel";
            AllSdkMain.instance().Log("pay " + platform.PlatformName + " order " + platform.PayOrderId + ": " + result);
            if (mPayFailCallback != null)
            {
                JObject info = JObject.Parse(Info(platform, "pay", result));
                info["orderId"] = platform.PayOrderId ?? string.Empty;
                mPayFailCallback(info.ToString(Newtonsoft.Json.Formatting.None));
            }
        }

        private static string Info(IPlatform platform, string action, string result)
        {
            JObject info = new JObject();
            info["platform"] = platform.PlatformName.ToString();
            info["action"] = action;
            info["result"] = result;
            return info.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}

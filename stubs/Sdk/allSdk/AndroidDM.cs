// Stand-in for the allSdk platform SDK (allSdk.AndroidDM): the DM platform: keeps the parameters the game sets.
namespace allSdk
{
    public class AndroidDM : AndroidPlatform
    {
        public AndroidDM()
            : base(PlatformNameEnum.ANDROID_DM, "logintime=time", "appid=app", "username=name", "token=token")
        {
        }

        public void setInitParameter(int appId, string appKey)
        {
            SetParameters("init", appId, appKey);
        }

        // DM 的订单号在 extra 的第一段
        public void setPayParameter(string uid, string price, string serverId, string productName, string extra)
        {
            SetPay(extra.Split(',')[0], productName, uid, price, serverId, productName, extra);
        }
    }
}

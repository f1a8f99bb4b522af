// Stand-in for the allSdk platform SDK (allSdk.AndroidBaidu): the Baidu game platform: keeps the parameters the game sets.
namespace allSdk
{
    public class AndroidBaidu : AndroidPlatform
    {
        public AndroidBaidu()
            : base(PlatformNameEnum.ANDROID_BAIDUGAME, "Uid=id", "AccessToken=token")
        {
        }

        public void setInitParameter(int appId, string appKey)
        {
            SetParameters("init", appId, appKey);
        }

        public void setPayParameter(string orderId, string productName, string price, int ratio, string extra)
        {
            SetPay(orderId, productName, orderId, productName, price, ratio, extra);
        }
    }
}

// Stand-in for the allSdk platform SDK (allSdk.AndroidLenovo): the Lenovo platform: keeps the parameters the game sets.
namespace allSdk
{
    public class AndroidLenovo : AndroidPlatform
    {
        public AndroidLenovo()
            : base(PlatformNameEnum.PlatformName_LENOVO, "lpsust=token")
        {
        }

        public void setInitParameter(string appId)
        {
            SetParameters("init", appId);
        }

        public void setPayParameter(string key, string waresId, string notifyUrl, string orderId, string price, string extra)
        {
            SetPay(orderId, waresId, key, waresId, notifyUrl, orderId, price, extra);
        }
    }
}

// Stand-in for the allSdk platform SDK (allSdk.AndroidOppo): the OPPO platform: keeps the parameters the game sets.
namespace allSdk
{
    public class AndroidOppo : AndroidPlatform
    {
        public AndroidOppo()
            : base(PlatformNameEnum.PlatformName_OPPO, "ssoid=id", "token=token", "username=name")
        {
        }

        public void setInitParameter(string appKey, string appSecret, int orientation)
        {
            SetParameters("init", appKey, appSecret, orientation);
        }

        public void setPayParameter(string orderId, string extra, int amount, string productName, string productDesc, string callbackUrl)
        {
            SetPay(orderId, productName, orderId, extra, amount, productName, productDesc, callbackUrl);
        }
    }
}

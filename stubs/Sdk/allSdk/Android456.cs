// Stand-in for the allSdk platform SDK (allSdk.Android456): the 456 platform: keeps the parameters the game sets.
namespace allSdk
{
    public class Android456 : AndroidPlatform
    {
        public Android456()
            : base(PlatformNameEnum.ANDROID_456, "userId=id", "userName=name", "loginTm=time", "sign=token")
        {
        }

        public void setInitParameter(int gameId, string appKey)
        {
            SetParameters("init", gameId, appKey);
        }

        public void setPayParameter(string orderId, string productName, string productId, string price, string amount, string extra)
        {
            SetPay(orderId, productId, orderId, productName, productId, price, amount, extra);
        }
    }
}

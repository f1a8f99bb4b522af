// Stand-in for the allSdk platform SDK (allSdk.AndroidFANGAME): the Fangame platform: keeps the parameters the game sets.
namespace allSdk
{
    public class AndroidFANGAME : AndroidPlatform
    {
        public AndroidFANGAME()
            : base(PlatformNameEnum.ANDROID_FANGAME, "userId=id", "token=token", "sessionId=token", "loginType=account")
        {
        }

        public void setPayParameter(string orderId, string productName, string productId, string price, string amount, string extra)
        {
            SetPay(orderId, productId, orderId, productName, productId, price, amount, extra);
        }
    }
}

// Stand-in for the allSdk platform SDK (allSdk.Android360): the 360 (Qihoo) platform: keeps the parameters the game sets.
namespace allSdk
{
    public class Android360 : AndroidPlatform
    {
        public Android360()
            : base(PlatformNameEnum.Player360, "access_token=token")
        {
        }

        public void setInitParameter(bool landscape, bool bgTransparent)
        {
            SetParameters("init", landscape, bgTransparent);
        }

        public void setPayParameter(string accessToken, string qihooUserId, string moneyAmount, string exchangeRate, string productName,
            string productId, string notifyUri, string appName, string appUserName, string appUserId, string serverId,
            string appExt, string orderId)
        {
            SetPay(orderId, productId, accessToken, qihooUserId, moneyAmount, exchangeRate, productName, productId, notifyUri,
                appName, appUserName, appUserId, serverId, appExt, orderId);
        }
    }
}

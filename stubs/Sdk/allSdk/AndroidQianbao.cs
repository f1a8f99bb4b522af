// Stand-in for the allSdk platform SDK (allSdk.AndroidQianbao): the Qianbao platform: keeps the parameters the game sets.
namespace allSdk
{
    public class AndroidQianbao : AndroidPlatform
    {
        public AndroidQianbao()
            : base(PlatformNameEnum.PlatformName_QIANBAO, "userId=id")
        {
        }

        public void setInitParameter(string appCode)
        {
            SetParameters("init", appCode);
        }

        public void setLoginParameter(string cookie)
        {
            SetParameters("login", cookie);
        }

        public void setPayParameter(string orderId, string payCode, string notifyUrl, string sign)
        {
            SetPay(orderId, payCode, orderId, payCode, notifyUrl, sign);
        }
    }
}

// Stand-in for the allSdk platform SDK (allSdk.AndroidHuawei): the Huawei platform: keeps the parameters the game sets.
namespace allSdk
{
    public class AndroidHuawei : AndroidPlatform
    {
        public AndroidHuawei()
            : base(PlatformNameEnum.PlatformName_HUAWEI, "accesstoken=token", "username=name")
        {
        }

        public void setInitParameter(string appId, string cpId, string privateKey)
        {
            SetParameters("init", appId, cpId, privateKey);
        }

        public void setPayParameter(string price, string productName, string productDesc, string orderId, string cpId, string sign, string extra)
        {
            SetPay(orderId, productName, price, productName, productDesc, orderId, cpId, sign, extra);
        }
    }
}

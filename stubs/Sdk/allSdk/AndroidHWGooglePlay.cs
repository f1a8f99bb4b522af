// Stand-in for the allSdk platform SDK (allSdk.AndroidHWGooglePlay): the Huawei Google Play platform: keeps the parameters the game sets and
// whether the platform's floating tool bar is shown.
namespace allSdk
{
    public class AndroidHWGooglePlay : AndroidPlatform
    {
        public AndroidHWGooglePlay()
            : base(PlatformNameEnum.AndroidHuaweiGooglePlay, "token=token", "nickname=name", "username=name", "id=id")
        {
        }

        public bool ToolBarShown { get; private set; }

        public void setInitParameter(string appId, int orientation)
        {
            SetParameters("init", appId, orientation);
        }

        public void setToolBarParameter(int place)
        {
            SetParameters("toolBar", place);
        }

        public void showToolBar()
        {
            ToolBarShown = true;
        }

        public void setPayParameter(string orderId, string productName, string productId, string price, string amount, string account)
        {
            SetPay(orderId, productId, orderId, productName, productId, price, amount, account);
        }
    }
}

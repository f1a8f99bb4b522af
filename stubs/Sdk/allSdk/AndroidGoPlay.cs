// Stand-in for the allSdk platform SDK (allSdk.AndroidGoPlay): the GoPlay platform: keeps the parameters the game sets and
// whether the platform's floating tool bar is shown.
namespace allSdk
{
    public class AndroidGoPlay : AndroidPlatform
    {
        public AndroidGoPlay()
            : this(PlatformNameEnum.AndroidGoPlay)
        {
        }

        /// <summary>A platform that signs in, shows its tool bar and pays as GoPlay does (Huawei Google Play).</summary>
        protected AndroidGoPlay(PlatformNameEnum name)
            : base(name, "token=token", "nickname=name", "username=name", "id=id")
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

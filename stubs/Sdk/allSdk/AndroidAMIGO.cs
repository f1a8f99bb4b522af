// Stand-in for the allSdk platform SDK (allSdk.AndroidAMIGO): the Amigo (Gionee) platform: keeps the parameters the game sets.
namespace allSdk
{
    public class AndroidAMIGO : AndroidPlatform
    {
        public AndroidAMIGO()
            : base(PlatformNameEnum.ANDROID_AMIGO, "playId=id", "token=token")
        {
        }

        public void setInitParameter()
        {
            SetParameters("init");
        }

        public void setPayParameter(string orderId, string submitTime)
        {
            SetPay(orderId, string.Empty, orderId, submitTime);
        }
    }
}

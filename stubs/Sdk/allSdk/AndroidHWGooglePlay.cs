// Stand-in for the allSdk platform SDK (allSdk.AndroidHWGooglePlay): the Huawei Google Play platform, the same calls as
// GoPlay's: keeps the parameters the game sets and whether the platform's floating tool bar is shown.
namespace allSdk
{
    public class AndroidHWGooglePlay : AndroidGoPlay
    {
        public AndroidHWGooglePlay()
            : base(PlatformNameEnum.AndroidHuaweiGooglePlay)
        {
        }
    }
}

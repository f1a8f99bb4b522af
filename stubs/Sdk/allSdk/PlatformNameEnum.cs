// Stand-in for the allSdk platform SDK (allSdk.PlatformNameEnum): the names of the sign-in/billing platforms.
namespace allSdk
{
    public enum PlatformNameEnum
    {
        Default = 0,        // 没有接入平台 SDK
        Player360,
        AndroidGoPlay,
        AndroidHuaweiGooglePlay,
        PlatformName_HUAWEI,
        PlatformName_LENOVO,
        PlatformName_MIYU,
        PlatformName_OPPO,
        PlatformName_QIANBAO,
        ANDROID_456,
        ANDROID_AMIGO,
        ANDROID_BAIDUGAME,
        ANDROID_DM,
        ANDROID_FANGAME,
        UcnSdk,
        HnWsSdk,
        XtmSdk,
    }
}

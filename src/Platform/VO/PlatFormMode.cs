/*
 * Lists the release targets, a DEFAULT plus Android channel builds. The stored value is the
 * member's name, so the exact spelling of each member, including the mixed-case last two, is what
 * must match.
 */
namespace Galletor.Hunter.Platform.VO
{
    /// <summary>
    /// 发布平台: UpgradeConfig.PlatForm 存其名字
    /// </summary>
    public enum PlatFormMode
    {
        DEFAULT,
        ANDROID_DEFAULT,
        ANDROID_ANYSDK,
        ANDROID_TENGXUN,
        ANDROID_QIHOO,
        ANDROID_456,
        ANDROID_AMIGO,
        ANDROID_BAIDUGAME,
        ANDROID_DM,
        ANDROID_FANGAME,
        ANDROID_HUAWEI,
        ANDROID_LENOVO,
        ANDROID_MIYU,
        ANDROID_OPPO,
        ANDROID_QIANBAO,
        Android_GoPlay,
        Android_HWGooglePlay
    }
}

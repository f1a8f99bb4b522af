/*
 * Clears the remembered last login account and password on the shared SystemSettingModel by
 * setting both fields to empty strings.
 */
using Galletor.Hunter.Model.Systemsetting;

namespace Galletor.Hunter.Util
{
    /// <summary>
    /// 本地缓存的用户数据
    /// </summary>
    public class UserCacheUtil
    {
        /// <summary>
        /// 切换账号时清掉记住的上次登录账号和密码
        /// </summary>
        public static void clearUserCache()
        {
            SystemSettingModel.Instance.lastId = string.Empty;
            SystemSettingModel.Instance.lastPwd = string.Empty;
        }
    }
}
